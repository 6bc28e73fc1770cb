/*
 * Defines a XAML-backed content view that exposes a list of peripheral types and a currently
 * selected one as bindable properties, so a parent page can bind both while the layout comes from
 * the markup loaded in the constructor.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using PelteMex.Models.Views.Controls;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Views.Controls.Peripherals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeripheralTypeListControl : ContentView
    {
        #region Public Properties

        /// <summary>
        /// Registered one-way with a null default, so the control only receives the list from its
        /// binding source and the getter returns null until something is bound.
        /// </summary>
        public static readonly BindableProperty PeripheralTypesProperty =
            BindableProperty.Create(
                nameof(PeripheralTypes),
                typeof(List<BionicPeripheral>),
                typeof(PeripheralTypeListControl),
                default(List<BionicPeripheral>),
                BindingMode.OneWay);

        public List<BionicPeripheral> PeripheralTypes
        {
            get => (List<BionicPeripheral>)GetValue(PeripheralTypesProperty);
            set => SetValue(PeripheralTypesProperty, value);
        }

        /// <summary>
        /// Also one-way by default, so a selection changed inside the control is not written back
        /// to the source unless the binding asks for TwoWay.
        /// </summary>
        public static readonly BindableProperty SelectedPeripheralTypeProperty =
            BindableProperty.Create(
                nameof(SelectedPeripheralType),
                typeof(BionicPeripheral),
                typeof(PeripheralTypeListControl),
                default(BionicPeripheral),
                BindingMode.OneWay);

        public BionicPeripheral SelectedPeripheralType
        {
            get => (BionicPeripheral)GetValue(SelectedPeripheralTypeProperty);
            set => SetValue(SelectedPeripheralTypeProperty, value);
        }

        #endregion

        #region Constructors

        public PeripheralTypeListControl()
        {
            // Builds the view tree from the compiled markup, so it must run before any named XAML
            // element is used.
            InitializeComponent();
        }

        #endregion
    }
}
