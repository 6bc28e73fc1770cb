/*
 * A content view that exposes a header view, a content view, an expanded flag and two commands as
 * bindable properties. Each CLR property reads and writes its value through GetValue and SetValue
 * on the matching static property. The constructor loads the paired XAML layout.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.ExpandControl;

public partial class ExpanderControl : ContentView
{
    /// <summary>
    /// Header and content default to null and bind one way, so values flow from the source into the
    /// control only.
    /// </summary>
    public static readonly BindableProperty ExpanderHeaderProperty = BindableProperty.Create(
        nameof(ExpanderHeader),
        typeof(View),
        typeof(ExpanderControl),
        null,
        BindingMode.OneWay);

    public static readonly BindableProperty ExpanderContentProperty = BindableProperty.Create(
        nameof(ExpanderContent),
        typeof(View),
        typeof(ExpanderControl),
        null,
        BindingMode.OneWay);

    /// <summary>
    /// Two-way binding lets a change made on the control flow back to the bound source, unlike the
    /// other four properties.
    /// </summary>
    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
        nameof(IsExpanded),
        typeof(bool),
        typeof(ExpanderControl),
        null,
        BindingMode.TwoWay);

    /// <summary>
    /// Both commands bind one way and stay null until something assigns them.
    /// </summary>
    public static readonly BindableProperty OpeningCommandProperty = BindableProperty.Create(
        nameof(OpeningCommand),
        typeof(ICommand),
        typeof(ExpanderControl),
        null,
        BindingMode.OneWay);

    public static readonly BindableProperty OpenedCommandProperty = BindableProperty.Create(
        nameof(OpenedCommand),
        typeof(ICommand),
        typeof(ExpanderControl),
        null,
        BindingMode.OneWay);

    public View ExpanderHeader
    {
        get => (View)GetValue(ExpanderHeaderProperty);
        set => SetValue(ExpanderHeaderProperty, value);
    }

    public View ExpanderContent
    {
        get => (View)GetValue(ExpanderContentProperty);
        set => SetValue(ExpanderContentProperty, value);
    }

    public bool IsExpanded
    {
        // The cast unboxes the stored value, so the property must hold a bool.
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public ICommand OpeningCommand
    {
        get => (ICommand)GetValue(OpeningCommandProperty);
        set => SetValue(OpeningCommandProperty, value);
    }

    public ICommand OpenedCommand
    {
        get => (ICommand)GetValue(OpenedCommandProperty);
        set => SetValue(OpenedCommandProperty, value);
    }

    public ExpanderControl()
    {
        InitializeComponent();
    }
}
