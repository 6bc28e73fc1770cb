using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.StepIndicator;

/// <summary>
/// Visual state names for the step item states.
/// </summary>
public enum StepState
{
    Upcoming,
    Active,
    Completed
}

/// <summary>
/// Custom control representing a single step in a step indicator.
/// The entire step (circle + line) is tappable and fires the Tapped event.
/// </summary>
[ContentProperty("Content")]
public partial class StepItem : TemplatedView
{
    /// <summary>
    /// Event fired when the tap gesture is recognized on the step item.
    /// </summary>
    public event EventHandler? Tapped;

    public static readonly BindableProperty StepStateProperty =
        BindableProperty.Create(
            nameof(StepState),
            typeof(StepState),
            typeof(StepItem),
            StepState.Upcoming,
            propertyChanged: OnStepStateChanged);

    public static readonly BindableProperty IsLastProperty =
        BindableProperty.Create(
            nameof(IsLast),
            typeof(bool),
            typeof(StepItem),
            false);

    public static readonly BindableProperty ContentProperty =
        BindableProperty.Create(
            nameof(Content),
            typeof(View),
            typeof(StepItem),
            propertyChanged: OnContentChanged);

    /// <summary>
    /// The current state of this step (Upcoming, Active, or Completed).
    /// </summary>
    public StepState StepState
    {
        get => (StepState)GetValue(StepStateProperty);
        set => SetValue(StepStateProperty, value);
    }

    /// <summary>
    /// Whether this is the last step (determines if line visibility is shown).
    /// </summary>
    public bool IsLast
    {
        get => (bool)GetValue(IsLastProperty);
        set => SetValue(IsLastProperty, value);
    }

    /// <summary>
    /// Optional content to display in the step circle (icon, page, etc.)
    /// </summary>
    public View? Content
    {
        get => (View?)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public StepItem()
    {
        InitializeComponent();
    }

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Applies the initial StepState, which may have been set before the template existed.
        UpdateVisualState();
    }

    private static void OnStepStateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is StepItem item)
        {
            item.UpdateVisualState();
        }
    }

    private static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Newly assigned content is brought into the current state at once.
        if (bindable is StepItem item)
        {
            item.UpdateVisualState();
        }
    }

    private void UpdateVisualState()
    {
        // Each enum name must match a VisualState x:Name in the template, because the state is
        // looked up by this string; renaming a member means no state is applied.
        var stateName = StepState.ToString();

        // The template child does not exist until the template is applied, so earlier state
        // changes only reach Content and are applied here later.
        if (GetTemplateChild("RootGrid") is VisualElement rootGrid)
        {
            VisualStateManager.GoToState(rootGrid, stateName);
        }

        // Content gets the same state name so it can define its own Upcoming, Active and Completed
        // looks.
        if (Content is VisualElement contentElement)
        {
            VisualStateManager.GoToState(contentElement, stateName);
        }
    }

    /// <summary>
    /// The circle and line ignore input, so a tap anywhere on the step arrives here.
    /// </summary>
    private void OnRootGridTapped(object? sender, TappedEventArgs e)
    {
        Tapped?.Invoke(this, EventArgs.Empty);
    }
}
