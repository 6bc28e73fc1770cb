/*
 * A reusable card view that exposes a step number and a step description as bindable properties,
 * so pages can set them directly or through data binding.
 */
namespace PelteMex.Views.Controls.Steps;

public partial class StepCardControl : ContentView
{
    // Step number property
    public static readonly BindableProperty StepNumberProperty =
        BindableProperty.Create(nameof(StepNumber), typeof(int), typeof(StepCardControl), null);

    public int StepNumber
    {
        // Reads from the bindable property store rather than a field, so values supplied by a
        // binding are returned too.
        get => (int)GetValue(StepNumberProperty);
        set => SetValue(StepNumberProperty, value);
    }

    // Step description property
    public static readonly BindableProperty StepDescriptionProperty =
        BindableProperty.Create(nameof(StepDescription), typeof(string), typeof(StepCardControl), default(string));

    public string StepDescription
    {
        get => (string)GetValue(StepDescriptionProperty);
        set => SetValue(StepDescriptionProperty, value);
    }

    public StepCardControl()
    {
        // Builds the visual tree declared in the matching XAML file; without it the card has no
        // content.
        InitializeComponent();
    }
}
