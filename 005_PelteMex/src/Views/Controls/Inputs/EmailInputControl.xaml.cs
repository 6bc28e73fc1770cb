/*
 * Wraps an email entry as a reusable MAUI view whose email text, validity flag, following element
 * and return key type are two-way bindable properties backed by the BindableProperty fields. The
 * constructor loads the XAML layout, and OnApplyTemplate then looks up the templated entry and
 * stores it in EmailInputEntry.
 */
using CommunityToolkit.Maui.Behaviors;
using System.Diagnostics.CodeAnalysis;
using Entry = Microsoft.Maui.Controls.Entry;
using VisualElement = Microsoft.Maui.Controls.VisualElement;

namespace PelteMex.Views.Controls.Inputs;

public partial class EmailInputControl : ContentView
{
    public static readonly BindableProperty EmailProperty =
        BindableProperty.Create(nameof(Email), typeof(string), typeof(EmailInputControl), null,
            BindingMode.TwoWay);

    /// <summary>
    /// Defaults to true, so the control counts as valid until something sets it false.
    /// </summary>
    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EmailInputControl), true,
            BindingMode.TwoWay);
    

    /// <summary>
    /// Typed as any VisualElement rather than Entry, and null unless bound.
    /// </summary>
    public static readonly BindableProperty NextEntryProperty =
        BindableProperty.Create(nameof(NextEntry), typeof(VisualElement), typeof(EmailInputControl), null,
            BindingMode.TwoWay);

    public static readonly BindableProperty ReturnTypeProperty =
        BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(EmailInputControl), ReturnType.Default,
            BindingMode.TwoWay);
    
    public string Email {
        get => (string)GetValue(EmailProperty);
        set => SetValue(EmailProperty, value);
    }
    
    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }
    
    public Microsoft.Maui.Controls.VisualElement NextEntry
    {
        get => (VisualElement)GetValue(NextEntryProperty);
        set => SetValue(NextEntryProperty, value);
    }

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    /// <summary>
    /// Within this class it is assigned only in OnApplyTemplate, so it is null before a template is
    /// applied.
    /// </summary>
    public Entry EmailInputEntry { get; set; }

    public EmailInputControl()
    {
        InitializeComponent();
    }

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The as cast gives null instead of throwing when the child is missing or is not an Entry.
        EmailInputEntry = GetTemplateChild("EmailInputEntry") as Entry;
    }
}
