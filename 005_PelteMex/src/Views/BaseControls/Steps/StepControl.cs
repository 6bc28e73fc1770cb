/*
 * Renders a horizontal row of numbered circles joined by short bars, showing progress through a
 * sequence of steps. A change to either bindable property calls UpdateContent, which waits until
 * both have been set, checks them, and replaces Content with a freshly built layout of DrawStep
 * circles. Colors and the font are looked up by key in the application resources each time the
 * layout is built.
 */
using Microsoft.Maui.Controls.Shapes;
using Color = Microsoft.Maui.Graphics.Color;

namespace PelteMex.Views.BaseControls.Steps;

public class StepControl : ContentView
{
    public static readonly BindableProperty NumberOfStepsProperty = BindableProperty.Create(
        nameof(NumberOfSteps), typeof(int), typeof(StepControl), null, BindingMode.TwoWay,
        propertyChanged: InvalidateContent);

    public static readonly BindableProperty CurrentStepNumberProperty = BindableProperty.Create(
        nameof(CurrentStepNumber), typeof(int), typeof(StepControl), null, BindingMode.TwoWay,
        propertyChanged: InvalidateContent);

    public int NumberOfSteps
    {
        get => (int)GetValue(NumberOfStepsProperty);
        set => SetValue(NumberOfStepsProperty, value);
    }

    public int CurrentStepNumber
    {
        get => (int)GetValue(CurrentStepNumberProperty);
        set => SetValue(CurrentStepNumberProperty, value);
    }

    private static void InvalidateContent(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is StepControl control)
        {
            control.UpdateContent();
        }
    }

    private void UpdateContent()
    {
        // Both properties run this callback, so the first one assigned would otherwise be checked
        // against the other's default value; returning early defers the build until both are set.
        if (!IsSet(NumberOfStepsProperty) || !IsSet(CurrentStepNumberProperty))
        {
            return;
        }

        // For example, NumberOfSteps 3 with CurrentStepNumber 4 throws here, from inside the
        // property setter that triggered the update.
        if (NumberOfSteps < 1 || CurrentStepNumber < 1 || CurrentStepNumber > NumberOfSteps)
        {
            throw new ArgumentException("Invalid argument supplied to StepControl");
        }

        var stackLayout = new HorizontalStackLayout();

        for (var i = 1; i <= NumberOfSteps; i++)
        {
            // Steps up to and including the current one use the primary color. With 4 steps and
            // current step 2, steps 1 and 2 are primary and steps 3 and 4 are gray.
            var color = i <= CurrentStepNumber
                ? (Color)Application.Current.Resources["Primary"]
                : (Color)Application.Current.Resources["Gray500"];

            var step = DrawStep(color, i == CurrentStepNumber, i);

            // The bar goes before step i and takes step i's color, so the bar leading into the
            // current step is highlighted but the bar after it is not.
            if (i > 1)
            {
                var line = new BoxView
                {
                    Color = color,
                    HeightRequest = 4,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center
                };

                stackLayout.Add(line);
            }

            stackLayout.Add(step);
        }

        Content = stackLayout;
    }

    private static Grid DrawStep(Color color, bool filled, int stepNumber)
    {
        var grid = new Grid();
        // Negative side margins make each circle overlap the adjacent bars by 2 units on each
        // side.
        grid.Margin = new Thickness(-2, 0, -2, 0);

        var text = new Label
        {
            Text = $"{stepNumber}",
            FontSize = 18,
            FontFamily = (string)Application.Current.Resources["SemiboldFont"],
            TextColor = color,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        var ellipse = new Ellipse
        {
            StrokeThickness = 2.5,
            HeightRequest = 40,
            WidthRequest = 40,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        // Only the current step is drawn as a solid disc with white text. Every other step is an
        // outlined ring whose number uses the ring's color.
        if (filled)
        {
            ellipse.Fill = color;
            text.TextColor = (Color)Application.Current.Resources["White"];
        }
        else
        {
            ellipse.Stroke = color;
        }

        // The label is added after the ellipse so it is drawn on top of the fill.
        grid.Add(ellipse);
        grid.Add(text);

        return grid;
    }
}
