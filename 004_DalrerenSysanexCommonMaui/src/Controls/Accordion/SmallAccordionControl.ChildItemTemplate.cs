/*
 * Builds in code the view for one accordion child row. The row is a rounded border holding a
 * two-column grid: the item's name sits on the left, and an old value, an arrow and a new value
 * sit on the right. The labels bind to AccordionChildItem properties, so the returned tree needs a
 * binding context of that type. Colors, shapes, styles and fonts are looked up by resource key
 * through SetStaticResource when the row is built.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion;

public partial class SmallAccordionControl : ContentView
{
	internal object CreateChildItemTemplateContent()
	{
		var border = new Border
		{
			StrokeThickness = 0d,
			Padding = new Thickness(16d, 8d),
		};
		// The value is read once and set directly, so a later change to the resource dictionaries
		// does not reach rows that already exist.
		SetStaticResource(border, VisualElement.BackgroundColorProperty, "BackgroundDark");
		SetStaticResource(border, Border.StrokeShapeProperty, "CornerRadiusSmShape");

		var grid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
			},
			ColumnSpacing = 8d,
		};

		var valuesStack = new HorizontalStackLayout
		{
			Spacing = 8d,
		};
		Grid.SetRow(valuesStack, 0);
		// Column 1 is Auto-sized, so the value strip keeps its natural width and the name label in
		// the Star column gets whatever space is left.
		Grid.SetColumn(valuesStack, 1);

		var oldValueLabel = new Label
		{
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.End,
		};
		oldValueLabel.SetBinding(Label.TextProperty, static (AccordionChildItem item) => item.OldValue);
		SetStaticResource(oldValueLabel, VisualElement.StyleProperty, "Body2Label");
		SetStaticResource(oldValueLabel, Label.FontFamilyProperty, "SemiboldFont");
		valuesStack.Children.Add(oldValueLabel);

		var arrowImage = new Image
		{
			Source = BionicIcon.ArrowRightSource,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			HeightRequest = 16d,
			WidthRequest = 16d,
		};
		valuesStack.Children.Add(arrowImage);

		var newValueLabel = new Label
		{
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.End,
		};
		newValueLabel.SetBinding(Label.TextProperty, static (AccordionChildItem item) => item.NewValue);
		SetStaticResource(newValueLabel, VisualElement.StyleProperty, "Body2Label");
		SetStaticResource(newValueLabel, Label.TextColorProperty, "PositiveDark");
		SetStaticResource(newValueLabel, Label.FontFamilyProperty, "SemiboldFont");
		valuesStack.Children.Add(newValueLabel);

		grid.Children.Add(valuesStack);

		var nameLabel = new Label
		{
			VerticalOptions = LayoutOptions.Center,
		};
		nameLabel.SetBinding(Label.TextProperty, static (AccordionChildItem item) => item.Name);
		SetStaticResource(nameLabel, VisualElement.StyleProperty, "Body2Label");
		Grid.SetRow(nameLabel, 0);
		Grid.SetColumn(nameLabel, 0);
		grid.Children.Add(nameLabel);

		border.Content = grid;
		return border;
	}

	private void SetStaticResource(BindableObject target, BindableProperty property, string key)
	{
		// The control's own Resources are checked first, so a key defined there overrides the
		// application's. If Application.Current is null, the ?? false ends the lookup.
		if (Resources.TryGetValue(key, out var value)
			|| (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
		{
			// If the key is found in neither dictionary, the property keeps its default value.
			target.SetValue(property, value);
		}
	}
}
