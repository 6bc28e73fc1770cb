/*
 * A card view whose XAML-defined content binds to a PeripheralActionContext given through the
 * Context property.
 */
using Nalu;
using Microsoft.Maui.Controls.Xaml;

namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PeripheralActionCard : ViewBox
{
    /// <summary>
    /// Two-way, with a null default; each change passes the new value to ContentBindingContext, so
    /// the card's inner content rebinds to the new context, null included.
    /// </summary>
    public static readonly BindableProperty ContextProperty =
        BindableProperty.Create(nameof(Context), typeof(PeripheralActionContext), typeof(PeripheralActionCard), null, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate((bindable, _, newValue) => { ((PeripheralActionCard)bindable).ContentBindingContext = newValue; }), null, null, null);
    public PeripheralActionContext Context
    {
        get => (PeripheralActionContext)GetValue(ContextProperty);
        set => SetValue(ContextProperty, value);
    }
    public PeripheralActionCard()
    {
        InitializeComponent();
    }
}
