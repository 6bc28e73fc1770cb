/*
 * Builds the card's visual tree in code and wraps it in a DataTemplate. The border's
 * BindingContext is bound to the card itself, so bindings without a source, such as "Title" or
 * "IsConnected", read the card's own properties. Bindings that name the card as source reach its
 * commands and its outer BindingContext, which is the item passed to the delete and details
 * commands. Style values are looked up first in the card's resources, then in the application's.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Dalreren.Sysanex.Common.Maui.Controls.Buttons;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

public partial class BionicPeripheralCard : ContentView {
    /// <summary>
    /// Each time the template is instantiated it calls BuildPeripheralCardBorder, so every card
    /// gets a fresh, unshared tree.
    /// </summary>
    private DataTemplate CreatePeripheralCardTemplate() => new(BuildPeripheralCardBorder);

    private PeripheralCardBorder BuildPeripheralCardBorder() {
        var border = new PeripheralCardBorder();
        var connectionButton = new BionicButton();

        // A name scope on the border makes the connection button findable as "ConnectionButton"
        // from the border.
        var nameScope = new NameScope();
        NameScope.SetNameScope(border, nameScope);
        ((INameScope)nameScope).RegisterName("ConnectionButton", connectionButton);
        // The StyleId is set only when nothing has assigned one yet.
        connectionButton.StyleId ??= "ConnectionButton";

        // Binding "." with this card as source makes the card the data context for every
        // sourceless binding below, instead of the context the card inherits.
        border.SetBinding(BindingContextProperty, new Binding(".", source: this));

        // Column 0 is a fixed 112 units for the image spanning both rows, column 1 holds the
        // details, and the auto-sized column 2 holds the trailing icon.
        var layout = new Grid {
            ColumnDefinitions = {
                new ColumnDefinition(new GridLength(112)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
            RowDefinitions = {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
        };
        layout.SetValue(Grid.ColumnSpacingProperty, GetStaticResource("Spacing6x"));
        layout.SetValue(Grid.RowSpacingProperty, GetStaticResource("Spacing3x"));

        var deviceImage = new PeripheralImageControl();
        Grid.SetRowSpan(deviceImage, 2);
        deviceImage.SetBinding(PeripheralImageControl.SourceProperty, new Binding("DeviceImageSource"));
        deviceImage.SetBinding(PeripheralImageControl.IsConnectedProperty, new Binding("IsConnected"));
        deviceImage.VerticalOptions = LayoutOptions.Center;
        layout.Children.Add(deviceImage);

        var details = new VerticalStackLayout();
        Grid.SetColumn(details, 1);
        details.SetValue(StackBase.SpacingProperty, GetStaticResource("Spacing2x"));
        details.VerticalOptions = LayoutOptions.Center;
        // CreateDetailsTouchBehavior returns a new behavior on each call, so the details area and
        // both icons each get their own instance.
        details.Behaviors.Add(CreateDetailsTouchBehavior());

        var titleLabel = new Label();
        titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
        titleLabel.SetValue(StyleProperty, GetStaticResource("Body1Label"));
        titleLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("BoldFont"));
        titleLabel.LineBreakMode = LineBreakMode.WordWrap;
        details.Children.Add(titleLabel);

        var statusRow = new HorizontalStackLayout();
        statusRow.SetValue(StackBase.SpacingProperty, GetStaticResource("Spacing2x"));

        var bluetoothIndicator = new BluetoothStatusIndicator();
        bluetoothIndicator.SetBinding(BluetoothStatusIndicator.IsConnectedProperty, new Binding("IsConnected"));
        statusRow.Children.Add(bluetoothIndicator);

        var serialNumberLabel = new Label();
        serialNumberLabel.SetBinding(Label.TextProperty, new Binding("SerialNumber"));
        serialNumberLabel.SetValue(Label.TextColorProperty, GetStaticResource("TextLight"));
        serialNumberLabel.SetValue(StyleProperty, GetStaticResource("Body2Label"));
        serialNumberLabel.VerticalOptions = LayoutOptions.Center;
        statusRow.Children.Add(serialNumberLabel);

        var tagBadge = new TagBadge();
        tagBadge.SetBinding(TagBadge.TextProperty, new Binding("TagText"));
        statusRow.Children.Add(tagBadge);

        details.Children.Add(statusRow);
        layout.Children.Add(details);

        // The edit and chevron icons share column 2; ShowEditAction and ShowChevron decide which
        // one is visible.
        var editIcon = new CardActionIcon();
        Grid.SetColumn(editIcon, 2);
        editIcon.SetBinding(IsVisibleProperty, new Binding("ShowEditAction"));
        editIcon.SetValue(Image.SourceProperty, (ImageSource)BionicIcon.EditSource);
        editIcon.Behaviors.Add(CreateDetailsTouchBehavior());
        layout.Children.Add(editIcon);

        var chevronIcon = new CardActionIcon();
        Grid.SetColumn(chevronIcon, 2);
        chevronIcon.SetBinding(IsVisibleProperty, new Binding("ShowChevron"));
        chevronIcon.SetValue(Image.SourceProperty, (ImageSource)BionicIcon.ChevronRightSource);
        chevronIcon.Behaviors.Add(CreateDetailsTouchBehavior());
        layout.Children.Add(chevronIcon);

        var actionsRow = new Grid {
            ColumnDefinitions = {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        // Placed in row 1 from column 1 across two columns, the actions row sits under the details
        // and the icon column, beside the image that spans both rows.
        Grid.SetRow(actionsRow, 1);
        Grid.SetColumn(actionsRow, 1);
        Grid.SetColumnSpan(actionsRow, 2);
        actionsRow.SetValue(Grid.ColumnSpacingProperty, GetStaticResource("Spacing3x"));
        actionsRow.VerticalOptions = LayoutOptions.End;

        var batteryBar = new BatteryDeleteActionBar();
        batteryBar.SetBinding(BatteryDeleteActionBar.BatteryLevelProperty, new Binding("BatteryPercentage"));
        batteryBar.SetBinding(BatteryDeleteActionBar.ShowDeleteProperty, new Binding("ShowDeleteAction"));
        batteryBar.SetBinding(BatteryDeleteActionBar.DeleteCommandProperty, new Binding("DeleteCommand"));
        // The delete parameter is the card's BindingContext, meaning the outer data item, not the
        // card itself.
        batteryBar.SetBinding(BatteryDeleteActionBar.DeleteCommandParameterProperty, new Binding("BindingContext", source: this));
        actionsRow.Children.Add(batteryBar);

        Grid.SetColumn(connectionButton, 1);
        connectionButton.SetValue(BionicButton.SizeProperty, ButtonSize.Medium);
        connectionButton.SetValue(BionicButton.TypeProperty, ButtonType.Ghost);
        connectionButton.AutomationId = "toggle-connection-button";
        // The command is taken from the card directly rather than through the border's data
        // context.
        connectionButton.SetBinding(Button.CommandProperty, new Binding("ToggleConnectionInternalCommand", source: this));
        actionsRow.Children.Add(connectionButton);

        layout.Children.Add(actionsRow);

        border.Content = layout;
        return border;
    }

    /// <summary>
    /// Sends DetailsCommand with the card's BindingContext as its parameter and dims the element to
    /// 75% opacity while it is pressed.
    /// </summary>
    private TouchBehavior CreateDetailsTouchBehavior() {
        var touchBehavior = new TouchBehavior();
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("DetailsCommand", source: this));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("BindingContext", source: this));
        touchBehavior.PressedOpacity = 0.75;
        return touchBehavior;
    }

    /// <summary>
    /// Returns the card's local resource if present, otherwise the application's. It returns null
    /// when the key is in neither dictionary or when there is no current application.
    /// </summary>
    private object? GetStaticResource(string key) {
        if (Resources.TryGetValue(key, out var value)) {
            return value;
        }

        // Comparing with true treats the null from a missing Application.Current as a failed
        // lookup.
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
}
