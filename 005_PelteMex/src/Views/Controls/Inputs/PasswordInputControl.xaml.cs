namespace PelteMex.Views.Controls.Inputs;

public partial class PasswordInputControl : ContentView
{
    public static readonly BindableProperty PasswordProperty =
        BindableProperty.Create(nameof(Password), typeof(string), typeof(PasswordInputControl), null, BindingMode.TwoWay);

    /// <summary>
    /// True until the entry's validation behavior checks the field when it loses focus.
    /// </summary>
    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(PasswordInputControl), true, BindingMode.TwoWay);

    public static readonly BindableProperty HintProperty =
        BindableProperty.Create(nameof(Hint), typeof(string), typeof(PasswordInputControl), null);

    public static readonly BindableProperty ReturnTypeProperty =
        BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(PasswordInputControl), ReturnType.Default);

    public string Password
    {
        get => (string)GetValue(PasswordProperty);
        set => SetValue(PasswordProperty, value);
    }

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }

    public string Hint
    {
        get => (string)GetValue(HintProperty);
        set => SetValue(HintProperty, value);
    }

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    /// <summary>
    /// The entry inside the control template, so a previous field can move focus here; null until
    /// the template is applied, and a change notice follows then for bindings to it.
    /// </summary>
    public Entry PasswordEntry { get; private set; }

    public PasswordInputControl()
    {
        InitializeComponent();
    }

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        PasswordEntry = GetTemplateChild("PasswordInputEntry") as Entry;
        OnPropertyChanged(nameof(PasswordEntry));
    }

    void PasswordToggle_Tapped(object sender, TappedEventArgs e)
    {
        if (PasswordEntry is not null)
            PasswordEntry.IsPassword = !PasswordEntry.IsPassword;
    }
}
