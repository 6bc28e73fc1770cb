namespace PelteMex.Views.BaseControls.InputFields;

/// <summary>
/// Frames an input view with its hint and error message. The look comes from the ControlTemplate the
/// user sets (the app's TextInputField), which shows Input, Hint and, while IsValid is false,
/// ErrorMessage.
/// </summary>
public class InputFieldLayoutControl : ContentView
{
    public static readonly BindableProperty InputProperty =
        BindableProperty.Create(nameof(Input), typeof(View), typeof(InputFieldLayoutControl));

    public static readonly BindableProperty HintProperty =
        BindableProperty.Create(nameof(Hint), typeof(string), typeof(InputFieldLayoutControl), default(string));

    public static readonly BindableProperty ErrorMessageProperty =
        BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(InputFieldLayoutControl), default(string));

    /// <summary>
    /// Defaults to true, so an unbound field never shows its error message.
    /// </summary>
    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(InputFieldLayoutControl), true);

    public View Input
    {
        get => (View)GetValue(InputProperty);
        set => SetValue(InputProperty, value);
    }

    public string Hint
    {
        get => (string)GetValue(HintProperty);
        set => SetValue(HintProperty, value);
    }

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }
}
