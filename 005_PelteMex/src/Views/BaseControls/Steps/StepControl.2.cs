/*
 * Draws a horizontal step indicator from two bindable integers, a step count and the current step.
 * A change to either property runs InvalidateContent, which rebuilds the whole view through
 * UpdateContent. UpdateContent waits until both values are set, checks their range, then
 * alternates circles from DrawStep with connector bars.
 */
namespace PelteMex.Views.BaseControls.Steps;

using System;

using Microsoft.Maui.Controls;

public class StepControl : ContentView
{
    public static readonly BindableProperty NumberOfStepsProperty = BindableProperty.Create(
        nameof(NumberOfSteps),
        typeof(int),
        typeof(StepControl),
        propertyChanged: InvalidateContent);

    public static readonly BindableProperty CurrentStepNumberProperty = BindableProperty.Create(
        nameof(CurrentStepNumber),
        typeof(int),
        typeof(StepControl), propertyChanged: InvalidateContent);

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

    /// <summary>
    /// Shared change callback for both properties, so each change discards and rebuilds the whole
    /// layout.
    /// </summary>
    private static void InvalidateContent(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is StepControl stepControl)
        {
            stepControl.UpdateContent();
        }
    }

    private void UpdateContent()
    {
        // Both properties default to 0, which would fail the range check, so nothing is drawn
        // until each has been set explicitly.
        if (!IsSet(NumberOfStepsProperty) || !IsSet(CurrentStepNumberProperty))
        {
            return;
        }

        // For example, 3 steps with current step 4 throws here.
        if (NumberOfSteps < 1 || CurrentStepNumber < 1 || CurrentStepNumber > NumberOfSteps)
        {
            throw new ArgumentException("Invalid argument supplied to StepControl");
        }

        var parent = new HorizontalStackLayout();

        for (var i = 1; i <= NumberOfSteps; ++i)
        {
            // Steps up to and including the current one are primary, later ones gray. With 4 steps
            // and current 2, steps 1 and 2 are primary and steps 3 and 4 gray.
            var color = (i <= CurrentStepNumber) ? App.BionicDesignTokens.PrimaryColor : App.BionicDesignTokens.Gray500Color;
            // Only the current step is filled; earlier reached steps are outlined.
            var step = DrawStep(color, (i == CurrentStepNumber), i);

            // The bar before step i takes step i's color, so a bar is primary only when it leads
            // into a reached step.
            if (i > 1)
            {
                var line = new BoxView
                {
                    Color = color,
                    HeightRequest = 4,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                };
                parent.Add(line);
            }

            parent.Add(step);
        }

        Content = parent;
    }

    private static Grid DrawStep(Color color, bool filled, int stepNumber)
    {
        var grid = new Grid
        {
            Margin = new Thickness(-2, 0, -2, 0),
        };

        var text = new Label
        {
            Text = $"{stepNumber}",
            FontSize = 18,
            FontFamily = App.BionicDesignTokens.SemiboldFont,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            TextColor = color,
        };

        var shape = new Microsoft.Maui.Controls.Shapes.Ellipse
        {
            StrokeThickness = 2.5,
            HeightRequest = 40,
            WidthRequest = 40,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };

        if (filled)
        {
            shape.Fill = color;
            // White text stays readable on the filled circle.
            text.TextColor = App.BionicDesignTokens.WhiteColor;
        }
        else
        {
            shape.Stroke = color;
        }

        // The ellipse is added first so the label draws on top of it.
        grid.Add(shape);
        grid.Add(text);

        return grid;
    }
}
