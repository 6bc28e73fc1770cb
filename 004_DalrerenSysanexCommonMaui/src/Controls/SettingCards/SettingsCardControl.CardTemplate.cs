/*
 * Builds the settings card's visual tree in code and returns its root Border. The root holds a
 * vertical stack with a heading row (heading label plus chevron button) and a description label.
 * Their text, the chevron's enabled state and the tap command are bound to the templated parent's
 * Heading, Description, IsEnabled and CardTappedCommand. Colors, fonts, styles and shapes come
 * from application resources.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Dalreren.Sysanex.Common.Maui.Controls.SettingCards;

public partial class SettingsCardControl : TemplatedView
{
    private sealed partial class CardTemplate
    {
        internal object LoadDataTemplate()
        {
            var cardBorder = new Border { StyleId = "CardBorder" };
            // The name scope is attached to the root Border, and every element is registered under
            // a fixed name, because the Disabled state's setters find their targets by TargetName.
            // A renamed registration must be renamed in the matching setter too.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cardBorder, nameScope);
            nameScope.RegisterName("CardBorder", cardBorder);

            var stackLayout = new VerticalStackLayout();
            var tapGestureRecognizer = new TapGestureRecognizer();
            var headingRowGrid = new Grid();

            var headingLabel = new Label { StyleId = "HeadingLabel" };
            nameScope.RegisterName("HeadingLabel", headingLabel);

            var chevronIcon = new ImageButton { StyleId = "ChevronIcon" };
            nameScope.RegisterName("ChevronIcon", chevronIcon);

            var chevronRightTintBehavior = new IconTintColorBehavior();
            nameScope.RegisterName("chevronRightTintBehavior", chevronRightTintBehavior);

            var descriptionLabel = new Label { StyleId = "DescriptionLabel" };
            nameScope.RegisterName("DescriptionLabel", descriptionLabel);

            cardBorder.SetValue(Border.StrokeShapeProperty, FindResource("CornerRadiusSmShape"));
            cardBorder.SetValue(Border.StrokeThicknessProperty, 0d);
            cardBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("BackgroundDefault"));
            cardBorder.SetValue(VisualElement.ShadowProperty, FindResource("ShadowR"));
            cardBorder.SetValue(Border.PaddingProperty, new Thickness(16d));

            // Normal has no setters. Returning to it from Disabled removes the Disabled setter
            // values, which restores the description color and chevron tint set further down.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normal = new VisualState { Name = "Normal" };
            commonStates.States.Add(normal);
            var disabled = new VisualState { Name = "Disabled" };
            disabled.Setters.Add(new Setter
            {
                TargetName = "DescriptionLabel",
                Property = Label.TextColorProperty,
                Value = FindResource("TextDisabled")
            });
            // The setter targets the tint behavior rather than the ImageButton, so the behavior
            // needs its own registered name.
            disabled.Setters.Add(new Setter
            {
                TargetName = "chevronRightTintBehavior",
                Property = IconTintColorBehavior.TintColorProperty,
                Value = FindResource("IconsDisabled")
            });
            commonStates.States.Add(disabled);
            VisualStateManager.GetVisualStateGroups(cardBorder).Add(commonStates);

            stackLayout.SetValue(StackBase.SpacingProperty, 8d);
            // The gesture sits on the whole stack, so a tap anywhere on the card runs the same
            // CardTappedCommand that the chevron button also binds.
            tapGestureRecognizer.SetBinding(
                TapGestureRecognizer.CommandProperty,
                new Binding("CardTappedCommand", source: RelativeBindingSource.TemplatedParent));
            stackLayout.GestureRecognizers.Add(tapGestureRecognizer);

            // The star column gives the heading all the width that is left. The auto column is
            // sized to the chevron.
            headingRowGrid.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto));

            headingLabel.SetBinding(
                Label.TextProperty,
                new Binding("Heading", source: RelativeBindingSource.TemplatedParent));
            headingLabel.SetValue(Label.FontFamilyProperty, FindResource("SemiboldFont"));
            headingLabel.SetValue(VisualElement.StyleProperty, FindResource("Body1Label"));
            headingLabel.SetValue(Label.TextColorProperty, FindResource("TextDark"));
            headingRowGrid.Children.Add(headingLabel);

            chevronIcon.SetValue(Grid.ColumnProperty, 2);
            chevronIcon.SetBinding(
                ImageButton.CommandProperty,
                new Binding("CardTappedCommand", source: RelativeBindingSource.TemplatedParent));
            chevronIcon.Source = Utils.BionicIcon.ChevronRightSource;
            // Binding IsEnabled keeps the chevron button from running the command while the card
            // itself is disabled.
            chevronIcon.SetBinding(
                VisualElement.IsEnabledProperty,
                new Binding("IsEnabled", source: RelativeBindingSource.TemplatedParent));
            // This is the enabled tint. The Disabled visual state replaces it with IconsDisabled.
            chevronRightTintBehavior.SetValue(IconTintColorBehavior.TintColorProperty, FindResource("IconsFunctional"));
            chevronIcon.Behaviors.Add(chevronRightTintBehavior);
            headingRowGrid.Children.Add(chevronIcon);
            stackLayout.Children.Add(headingRowGrid);

            descriptionLabel.SetBinding(
                Label.TextProperty,
                new Binding("Description", source: RelativeBindingSource.TemplatedParent));
            descriptionLabel.SetValue(Label.TextColorProperty, FindResource("TextLight"));
            descriptionLabel.SetValue(VisualElement.StyleProperty, FindResource("Body2Label"));
            stackLayout.Children.Add(descriptionLabel);

            cardBorder.SetValue(Border.ContentProperty, stackLayout);
            return cardBorder;
        }

        /// <summary>
        /// Looks the key up only in Application.Current.Resources, not in page or control
        /// resources. It returns null when no application exists or the key is absent, and callers
        /// pass that null straight to SetValue or a Setter.
        /// </summary>
        private static object FindResource(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value;
            return null;
        }
    }
}
