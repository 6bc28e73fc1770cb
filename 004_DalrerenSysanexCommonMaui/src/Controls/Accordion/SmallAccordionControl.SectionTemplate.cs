/*
 * Builds, in code, the template for one accordion section: a header with an optional step-count
 * badge, a bound title, a group-count badge and a rotating expand icon above a separator, and a
 * CollectionView of child items as the expandable content. CreateSectionItemTemplate wraps
 * CreateSectionItem in a DataTemplate, so each section gets its own freshly built AccordionItem
 * whose bindings resolve against that section's data (StepCount, Title, GroupCount,
 * AccordionItemsSource). Colors, styles, shapes and converters all come through GetStaticResource,
 * which checks the control's own resources before the application's. On tablets, paddings, margins
 * and badge sizes are larger.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Toolkit.Accordion;

namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion;

public partial class SmallAccordionControl : ContentView
{
    /// <summary>
    /// The accordion and child template are captured by the lambda, so every section the template
    /// creates shares the same accordion reference and child item template.
    /// </summary>
    private DataTemplate CreateSectionItemTemplate(SfAccordion accordion, DataTemplate childItemTemplate)
    {
        return new DataTemplate(() => CreateSectionItem(accordion, childItemTemplate));
    }

    private AccordionItem CreateSectionItem(SfAccordion accordion, DataTemplate childItemTemplate)
    {
        // The idiom is read once per built item and drives every tablet-versus-phone size choice
        // below.
        var isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;

        var itemRoot = new AccordionItem { StyleId = "ItemRoot" };
        // If the key is found in neither dictionary, GetStaticResource returns null and that null
        // is what gets set.
        itemRoot.SetValue(AccordionItem.HeaderBackgroundProperty, GetStaticResource("BackgroundDefault"));

        var header = new VerticalStackLayout();
        header.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("BackgroundDefault"));

        var headerGrid = new Grid
        {
            RowSpacing = 12d,
            Padding = isTablet ? new Thickness(12, 8) : new Thickness(8)
        };
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        headerGrid.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("BackgroundDefault"));
        // While the owning item is expanded, row spacing drops from 12 to 0.
        headerGrid.Triggers.Add(new DataTrigger(typeof(Grid))
        {
            Binding = new Binding("IsExpanded", source: itemRoot),
            Value = true,
            Setters = { new Setter { Property = Grid.RowSpacingProperty, Value = 0d } }
        });
        // Binds to the section data itself through the resource keyed SeparatorConverter, with the
        // accordion as parameter. When that yields false, row spacing is also 0. The same
        // converter and parameter drive the separator's visibility below.
        headerGrid.Triggers.Add(new DataTrigger(typeof(Grid))
        {
            Binding = new Binding(".", converter: (IValueConverter)GetStaticResource("SeparatorConverter"), converterParameter: accordion),
            Value = false,
            Setters = { new Setter { Property = Grid.RowSpacingProperty, Value = 0d } }
        });

        var titleGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Center,
            ColumnSpacing = 8d
        };
        titleGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        titleGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        var stepCountBadge = new Border
        {
            StyleId = "StepCountBadge",
            StrokeThickness = 0d,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = isTablet ? 32d : 24d,
            WidthRequest = isTablet ? 32d : 24d
        };
        Grid.SetColumn(stepCountBadge, 0);
        stepCountBadge.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("InformationDarkBackground"));
        stepCountBadge.SetValue(Border.StrokeShapeProperty, GetStaticResource("CornerRadiusFullShape"));
        // Visibility comes from StepCount passed through the resource keyed
        // IsStringNotNullOrEmptyConverter, so the badge can be hidden while the title column stays
        // in place.
        stepCountBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("StepCount", converter: (IValueConverter)GetStaticResource("IsStringNotNullOrEmptyConverter")));

        var stepCountLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        stepCountLabel.SetBinding(Label.TextProperty, new Binding("StepCount"));
        stepCountLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Body2Label"));
        stepCountLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("BoldFont"));
        stepCountLabel.SetValue(Label.TextColorProperty, GetStaticResource("TextBlue"));
        stepCountBadge.Content = stepCountLabel;
        titleGrid.Children.Add(stepCountBadge);

        var titleStack = new HorizontalStackLayout
        {
            Spacing = 12d,
            VerticalOptions = LayoutOptions.Center
        };
        // The title stack sits in the star column of titleGrid, beside the badge in the auto
        // column 0.
        Grid.SetColumn(titleStack, 1);

        var titleLabel = new Label();
        titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
        titleLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Body1Label"));
        // Set after the style, so this local 16 is applied on top of whatever Body1Label supplies.
        titleLabel.FontSize = 16d;
        titleStack.Children.Add(titleLabel);

        var groupCountBadge = new Border
        {
            StrokeThickness = 0d,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(8d, isTablet ? 4d : 2d, 8d, isTablet ? 4d : 2d)
        };
        groupCountBadge.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("BackgroundDark2"));
        groupCountBadge.SetValue(Border.StrokeShapeProperty, GetStaticResource("CornerRadiusFullShape"));

        var groupCountLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        groupCountLabel.SetBinding(Label.TextProperty, new Binding("GroupCount"));
        groupCountLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("CaptionLabel"));
        groupCountBadge.Content = groupCountLabel;
        titleStack.Children.Add(groupCountBadge);

        titleGrid.Children.Add(titleStack);
        headerGrid.Children.Add(titleGrid);

        var expandIcon = new Image();
        // Column 1 of headerGrid is sized Auto, so the icon takes only its own width and the title
        // grid fills the rest.
        Grid.SetColumn(expandIcon, 1);
        expandIcon.SetValue(VisualElement.StyleProperty, GetStaticResource("HeaderIcon"));
        // Two triggers are paired so the icon has an explicit rotation in both states: -180 when
        // expanded and 0 when collapsed.
        expandIcon.Triggers.Add(new DataTrigger(typeof(Image))
        {
            Binding = new Binding("IsExpanded", source: itemRoot),
            Value = true,
            Setters = { new Setter { Property = VisualElement.RotationProperty, Value = -180d } }
        });
        expandIcon.Triggers.Add(new DataTrigger(typeof(Image))
        {
            Binding = new Binding("IsExpanded", source: itemRoot),
            Value = false,
            Setters = { new Setter { Property = VisualElement.RotationProperty, Value = 0d } }
        });
        headerGrid.Children.Add(expandIcon);

        header.Children.Add(headerGrid);

        var separator = new BoxView
        {
            HeightRequest = 1d,
            Margin = isTablet ? new Thickness(0, 12) : new Thickness(0, 8)
        };
        separator.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("BorderLight"));
        separator.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)GetStaticResource("SeparatorConverter"), converterParameter: accordion));
        // Besides the converter-bound visibility, this trigger sets IsVisible to false whenever
        // the item is expanded.
        separator.Triggers.Add(new DataTrigger(typeof(BoxView))
        {
            Binding = new Binding("IsExpanded", source: itemRoot),
            Value = true,
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
        });
        header.Children.Add(separator);

        itemRoot.Header = header;

        // Selection is disabled, and each child row is built from the template passed into
        // CreateSectionItemTemplate. Rows are stacked vertically with 8 units between them.
        var collectionView = new CollectionView
        {
            StyleId = "collectionView",
            SelectionMode = SelectionMode.None,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 8d },
            ItemTemplate = childItemTemplate
        };
        // Children come from the section's AccordionItemsSource property, resolved against the
        // item's binding context.
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AccordionItemsSource"));
        collectionView.SetValue(VisualElement.BackgroundProperty, GetStaticResource("BackgroundDark"));

        itemRoot.Content = collectionView;

        return itemRoot;
    }

    /// <summary>
    /// Looks up a resource by key. The control's own Resources are checked first, then the current
    /// application's, so a local entry overrides an app-wide one.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // Application.Current is checked for null so that building an item with no running
        // application falls through to the null result instead of throwing.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        // A missing key yields null rather than an exception. The (IValueConverter) casts at the
        // call sites then pass null through as the converter.
        return null;
    }
}
