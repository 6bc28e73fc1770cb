namespace PelteMex.Views.Controls.Errors;

public partial class ErrorControl : ContentView
{
    /// <summary>
    /// The control shows nothing while the message is null or empty.
    /// </summary>
    public static readonly BindableProperty ErrorMessageProperty =
        BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(ErrorControl), default(string));

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    public ErrorControl()
    {
        InitializeComponent();
    }
}
