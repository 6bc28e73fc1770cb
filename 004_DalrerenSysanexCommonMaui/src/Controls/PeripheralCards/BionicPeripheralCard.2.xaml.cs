/*
 * Builds the visual tree of a peripheral card in code. A border holds a header grid with the
 * image, the title, the connection status, the serial number, the tag and the edit and chevron
 * icons. A footer grid holds a battery and delete action bar and a connection toggle button.
 * Bindings without an explicit source resolve through the border's binding context, which is bound
 * to root. Command bindings name root directly. Resource keys are looked up in root's own
 * dictionary first and then in the application's, and a missing key throws.
 */
using System.Collections.Generic;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Dalreren.Sysanex.Common.Maui.Controls.Buttons;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

public partial class BionicPeripheralCard
{
    private sealed partial class PeripheralCardTemplate
    {
        /// <summary>
        /// Each call creates new controls and returns the border as the template's root, so
        /// separate calls never share instances.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var border = new PeripheralCardBorder();
            var connectionButton = new BionicButton();

            // The scope is attached to the border, so the button can be looked up by the name
            // "ConnectionButton" from within this tree. StyleId is given the same name only if
            // nothing set it earlier.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(border, nameScope);
            nameScope.RegisterName("ConnectionButton", connectionButton);
            if (connectionButton.StyleId == null)
                connectionButton.StyleId = "ConnectionButton";

            // A path of "." with source root makes root itself the border's binding context.
            // Children inherit it, so the sourceless bindings below, such as "Title" and
            // "IsConnected", read properties of root.
            border.SetBinding(BindableObject.BindingContextProperty, new Binding(".", source: root));

            // FindResource returns object, so the cast throws if the resource under that key is
            // not a double.
            var content = new VerticalStackLayout
            {
                Spacing = (double)FindResource("Spacing3x")
            };

            // Column 0 is fixed at 72 for the image and column 2 sizes to the icons. The details
            // take the rest: with a header width of 300, two spacings of s and icons of width w,
            // they get 300 − 72 − w − 2s.
            var header = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(72)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = (double)FindResource("Spacing2x")
            };

            var touchBehavior = new TouchBehavior();
            // Tapping anywhere in the header runs root's DetailsCommand. The parameter is root's
            // BindingContext, not root itself.
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("DetailsCommand", source: root));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("BindingContext", source: root));
            // The header's opacity drops to 0.75 while it is pressed.
            touchBehavior.PressedOpacity = 0.75;
            header.Behaviors.Add(touchBehavior);

            var deviceImage = new PeripheralImageControl();
            deviceImage.SetBinding(PeripheralImageControl.SourceProperty, new Binding("DeviceImageSource"));
            deviceImage.SetBinding(PeripheralImageControl.IsConnectedProperty, new Binding("IsConnected"));
            header.Children.Add(deviceImage);

            var details = new VerticalStackLayout();
            Grid.SetColumn(details, 1);
            details.Spacing = (double)FindResource("Spacing3x");
            details.VerticalOptions = LayoutOptions.Center;

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            titleLabel.SetValue(VisualElement.StyleProperty, FindResource("Body1Label"));
            titleLabel.SetValue(Label.FontFamilyProperty, FindResource("BoldFont"));
            titleLabel.LineBreakMode = LineBreakMode.WordWrap;
            details.Children.Add(titleLabel);

            var statusRow = new HorizontalStackLayout
            {
                Spacing = (double)FindResource("Spacing2x")
            };

            var bluetoothStatus = new BluetoothStatusIndicator();
            bluetoothStatus.SetBinding(BluetoothStatusIndicator.IsConnectedProperty, new Binding("IsConnected"));
            statusRow.Children.Add(bluetoothStatus);

            var serialNumberLabel = new Label();
            serialNumberLabel.SetBinding(Label.TextProperty, new Binding("SerialNumber"));
            serialNumberLabel.SetValue(Label.TextColorProperty, FindResource("TextLight"));
            serialNumberLabel.SetValue(VisualElement.StyleProperty, FindResource("Body2Label"));
            serialNumberLabel.VerticalOptions = LayoutOptions.Center;
            statusRow.Children.Add(serialNumberLabel);

            var tagBadge = new TagBadge();
            tagBadge.SetBinding(TagBadge.TextProperty, new Binding("TagText"));
            statusRow.Children.Add(tagBadge);

            details.Children.Add(statusRow);
            header.Children.Add(details);

            var editIcon = new CardActionIcon();
            // The edit icon and the chevron both sit in column 2. Which one shows depends only on
            // the bound ShowEditAction and ShowChevron flags.
            Grid.SetColumn(editIcon, 2);
            editIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEditAction"));
            editIcon.SetValue(Image.SourceProperty, (ImageSource)BionicIcon.EditSource);
            header.Children.Add(editIcon);

            var chevronIcon = new CardActionIcon();
            Grid.SetColumn(chevronIcon, 2);
            chevronIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowChevron"));
            chevronIcon.SetValue(Image.SourceProperty, (ImageSource)BionicIcon.ChevronRightSource);
            header.Children.Add(chevronIcon);

            content.Children.Add(header);

            var footer = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = (double)FindResource("Spacing3x")
            };

            var actionBar = new BatteryDeleteActionBar();
            actionBar.SetBinding(BatteryDeleteActionBar.BatteryLevelProperty, new Binding("BatteryPercentage"));
            actionBar.SetBinding(BatteryDeleteActionBar.ShowDeleteProperty, new Binding("ShowDeleteAction"));
            actionBar.SetBinding(BatteryDeleteActionBar.DeleteCommandProperty, new Binding("DeleteCommand"));
            // Delete receives the same parameter as the details command: root's BindingContext.
            actionBar.SetBinding(BatteryDeleteActionBar.DeleteCommandParameterProperty, new Binding("BindingContext", source: root));
            footer.Children.Add(actionBar);

            // The button takes the auto-sized column 1, and the action bar fills the star column
            // to its left.
            Grid.SetColumn(connectionButton, 1);
            connectionButton.SetValue(BionicButton.SizeProperty, ButtonSize.Small);
            connectionButton.SetValue(BionicButton.TypeProperty, ButtonType.Ghost);
            connectionButton.AutomationId = "toggle-connection-button";
            // Unlike the sourceless bindings, this one names root, so the command comes from root
            // regardless of any inherited context.
            connectionButton.SetBinding(Button.CommandProperty, new Binding("ToggleConnectionInternalCommand", source: root));
            footer.Children.Add(connectionButton);

            content.Children.Add(footer);

            border.Content = content;
            return border;
        }

        private object FindResource(string key)
        {
            // A key in root's own Resources is returned first, so it takes precedence over the
            // same key at application level. This check only applies when root is a VisualElement.
            if (root is VisualElement element && element.Resources.TryGetValue(key, out var localValue))
                return localValue;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            // When neither dictionary has the key, an exception is thrown rather than null
            // returned, so a missing style or spacing fails while the template is being built.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
