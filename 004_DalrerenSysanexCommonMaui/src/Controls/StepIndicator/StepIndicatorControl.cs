/*
 * Shows a list of StepItem views in a horizontally scrolling row and marks each one Completed,
 * Active or Upcoming relative to a bindable CurrentStepIndex. Any change to Steps rebuilds the
 * whole row, works out which item is last and re-applies the states. Changing the index only
 * re-applies the states. Both paths end by scrolling the active item to the centre. Tapping an
 * earlier step moves the index back to that step.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls.Shapes;

namespace Dalreren.Sysanex.Common.Maui.Controls.StepIndicator;

[ContentProperty(nameof(Steps))]
public class StepIndicatorControl : ContentView
{
    private readonly HorizontalStackLayout container;
    private readonly ScrollView scrollView;

    public static readonly BindableProperty CurrentStepIndexProperty =
        BindableProperty.Create(nameof(CurrentStepIndex), typeof(int), typeof(StepIndicatorControl), 0, BindingMode.OneWay);

    public int CurrentStepIndex
    {
        get => (int)GetValue(CurrentStepIndexProperty);
        set => SetValue(CurrentStepIndexProperty, value);
    }

    public ObservableCollection<StepItem> Steps { get; } = [];

    public StepIndicatorControl()
    {
        container = new HorizontalStackLayout
        {
            Spacing = 0,
            Padding = 10,
            HorizontalOptions = LayoutOptions.Fill
        };

        scrollView = new ScrollView
        {
            Orientation = ScrollOrientation.Horizontal,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            Content = container
        };

        Content = scrollView;

        Steps.CollectionChanged += OnStepsCollectionChanged;
    }

    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == CurrentStepIndexProperty.PropertyName)
        {
            UpdateStepStates();
        }
    }

    private void OnStepsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        RenderSteps();
    }

    private void RenderSteps()
    {
        container.Children.Clear();
        for (int i = 0; i < Steps.Count; i++)
        {
            var step = Steps[i];
            // IsLast is recomputed on every rebuild, so appending a step clears the flag on the
            // item that was last before.
            step.IsLast = (i == Steps.Count - 1);
            // Every rebuild goes through all items again, including ones already wired, so
            // removing the handler first keeps one subscription per item.
            step.Tapped -= OnStepTapped; // Avoid double subscription
            step.Tapped += OnStepTapped;
            container.Children.Add(step);
        }
        UpdateStepStates();
    }

    private void OnStepTapped(object? sender, EventArgs e)
    {
        if (sender is StepItem step)
        {
            var index = container.Children.IndexOf(step);
            // Only backward moves are allowed: with CurrentStepIndex 3, tapping index 1 sets the
            // index to 1, while tapping 3 or 4 is ignored.
            if (index != -1 && index < CurrentStepIndex)
            {
                CurrentStepIndex = index;
            }
        }
    }

    private void UpdateStepStates()
    {
        for (int i = 0; i < container.Children.Count; i++)
        {
            if (container.Children[i] is StepItem step)
            {
                // Example: with index 2 and four steps, items 0 and 1 are Completed, 2 is Active
                // and 3 is Upcoming. An index of -1 marks all items Upcoming, and one at or past
                // the count marks all Completed.
                if (i < CurrentStepIndex)
                {
                    step.StepState = StepState.Completed;
                }
                else if (i == CurrentStepIndex)
                {
                    step.StepState = StepState.Active;
                }
                else
                {
                    step.StepState = StepState.Upcoming;
                }
            }
        }

        // Scroll to the active step
        ScrollToActiveStep();
    }

    private async void ScrollToActiveStep()
    {
        // An index outside the children, such as -1 or the count, skips scrolling without error.
        if (CurrentStepIndex >= 0 && CurrentStepIndex < container.Children.Count)
        {
            if (container.Children[CurrentStepIndex] is Element activeElement)
            {
                await scrollView.ScrollToAsync(activeElement, ScrollToPosition.Center, true);
            }
        }
    }
}
