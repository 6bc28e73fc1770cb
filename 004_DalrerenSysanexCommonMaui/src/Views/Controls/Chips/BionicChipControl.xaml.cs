using CommunityToolkit.Maui;
using Microsoft.Maui.Handlers;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Views.Controls.Chips;

/// <summary>
/// Bionic chip control.
/// </summary>
public partial class BionicChipControl : TemplatedView
{
    #region Bindable properties

    /// <summary>
    /// The text property.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(BionicChipControl));

    /// <summary>
    /// The command property.
    /// </summary>
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(
            nameof(Command),
            typeof(ICommand),
            typeof(BionicChipControl));

    /// <summary>
    /// The command parameter property.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(BionicChipControl));

    /// <summary>
    /// The is action chip property.
    /// </summary>
    public static readonly BindableProperty IsActionChipProperty =
        BindableProperty.Create(
            nameof(IsActionChip),
            typeof(bool),
            typeof(BionicChipControl),
            propertyChanged: IsActionChipChanged);

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the button text.
    /// </summary>
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the command.
    /// </summary>
    public ICommand Command
    {
        // Has no default, so it is null until set. The tap recognizer or the close button binds to
        // it.
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// Gets or sets the command parameter.
    /// </summary>
    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    /// <summary>
    /// Gets or sets whether the chip is a button.
    /// </summary>
    public bool IsActionChip
    {
        // Defaults to false. The callback runs only when the value changes, so an unset chip keeps
        // the text template.
        get => (bool)GetValue(IsActionChipProperty);
        set => SetValue(IsActionChipProperty, value);
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// On is action chip has changed.
    /// </summary>
    /// <param name="bindable">Bindable object.</param>
    /// <param name="oldValue">Old value.</param>
    /// <param name="newValue">New value.</param>
    private static void IsActionChipChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BionicChipControl control)
        {
            // Swaps the whole template, so the chip switches between tap-to-run and close-button
            // layouts. Both keys must exist in this control's Resources, or the lookup throws.
            control.ControlTemplate = (bool)newValue
                ? (ControlTemplate)control.Resources["ActionChipControlTemplate"]
                : (ControlTemplate)control.Resources["TextChipControlTemplate"];
        }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="BionicChipControl"/> class.
    /// </summary>
    public BionicChipControl()
    {
        // Loads Resources with both templates and an implicit style that starts the chip on the
        // text template. This must run before IsActionChip changes, because the callback looks the
        // templates up there.
        InitializeComponent();
    }
}
