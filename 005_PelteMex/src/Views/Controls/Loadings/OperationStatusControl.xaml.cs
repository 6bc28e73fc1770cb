/*
 * Exposes a progress value, status texts, an error flag and two commands as bindable properties,
 * so a page can drive this status view through data binding. Each CLR property is a thin wrapper
 * that reads or writes its static BindableProperty through GetValue and SetValue, so bindings,
 * styles and direct assignments share one stored value. The constructor only loads the XAML half
 * of the partial class.
 */
using System.Windows.Input;

namespace PelteMex.Views.Controls.Loadings;

public partial class OperationStatusControl
{
    /// <summary>
    /// The value is stored as given, with no clamping or validation here, so any expected range
    /// must be kept by the caller.
    /// </summary>
    public double OperationProgress
    {
        get => (double)GetValue(OperationProgressProperty);
        set => SetValue(OperationProgressProperty, value);
    }

    public string InProgressMessage
    {
        get => (string)GetValue(InProgressMessageProperty);
        set => SetValue(InProgressMessageProperty, value);
    }

    public string CompletedTitle
    {
        get => (string)GetValue(CompletedTitleProperty);
        set => SetValue(CompletedTitleProperty, value);
    }

    public string CompletedMessage
    {
        get => (string)GetValue(CompletedMessageProperty);
        set => SetValue(CompletedMessageProperty, value);
    }

    public string ErrorTitle
    {
        get => (string)GetValue(ErrorTitleProperty);
        set => SetValue(ErrorTitleProperty, value);
    }

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    public bool ShowError
    {
        get => (bool)GetValue(ShowErrorProperty);
        set => SetValue(ShowErrorProperty, value);
    }

    public ICommand CancelCommand
    {
        get => (ICommand)GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    public ICommand RetryCommand
    {
        get => (ICommand)GetValue(RetryCommandProperty);
        set => SetValue(RetryCommandProperty, value);
    }

    /// <summary>
    /// Registered with no default value and no property-changed callback, so this class runs no
    /// code of its own when the value changes.
    /// </summary>
    public static readonly BindableProperty OperationProgressProperty = BindableProperty.Create(nameof(OperationProgress), typeof(double), typeof(OperationStatusControl));

    public static readonly BindableProperty InProgressMessageProperty = BindableProperty.Create(nameof(InProgressMessage), typeof(string), typeof(OperationStatusControl));

    /// <summary>
    /// Unlike the other text properties, this one falls back to "Completed" when nothing sets or
    /// binds it.
    /// </summary>
    public static readonly BindableProperty CompletedTitleProperty = BindableProperty.Create(nameof(CompletedTitle), typeof(string), typeof(OperationStatusControl), "Completed");

    public static readonly BindableProperty CompletedMessageProperty = BindableProperty.Create(nameof(CompletedMessage), typeof(string), typeof(OperationStatusControl));

    public static readonly BindableProperty ErrorTitleProperty = BindableProperty.Create(nameof(ErrorTitle), typeof(string), typeof(OperationStatusControl));

    public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(OperationStatusControl));

    /// <summary>
    /// Defaults to false, so the error state stays off until a binding or caller sets it.
    /// </summary>
    public static readonly BindableProperty ShowErrorProperty = BindableProperty.Create(nameof(ShowError), typeof(bool), typeof(OperationStatusControl), false);

    public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(OperationStatusControl));

    public static readonly BindableProperty RetryCommandProperty = BindableProperty.Create(nameof(RetryCommand), typeof(ICommand), typeof(OperationStatusControl));

    public OperationStatusControl()
    {
        // Loads the XAML part of this partial class, and must run before any element declared in
        // that markup is used.
        InitializeComponent();
    }
}
