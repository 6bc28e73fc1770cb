using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.Checkboxes
{
    public partial class BionicCheckboxWithContentControl : ContentView
    {
        private BionicCheckboxControl? bionicCheckboxControl;

        #region Dependency Properties

        /// <summary>
        /// IsCheck property indicated the checkbox current status
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(BionicCheckboxWithContentControl), null, BindingMode.OneWay);
        /// <summary>
        /// Gets or sets the Is checked.
        /// </summary>
        /// <value>The Is checked.</value>
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            // Outside bindings default to OneWay, so a bound source sees tap changes only when
            // bound TwoWay.
            set => SetValue(IsCheckedProperty, value);

        }

        /// <summary>
        /// CheckboxContentView property indicates the checkbox content
        /// </summary>
        public static readonly BindableProperty CheckboxContentViewProperty =
            BindableProperty.Create(nameof(CheckboxContentView), typeof(View), typeof(BionicCheckboxWithContentControl), null, BindingMode.OneWay);

        /// <summary>
        /// Gets or sets the checkbox content view.
        /// </summary>
        /// <value>The checkbox content view.</value>
        public View? CheckboxContentView
        {
            get => (View)GetValue(CheckboxContentViewProperty);
            set => SetValue(CheckboxContentViewProperty, value);

        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BionicCheckboxWithContentControl"/> class.
        /// </summary>
        public BionicCheckboxWithContentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Taps the gesture recognizer on tapped.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            // The checkbox exists only inside the control template, so it is looked up by its
            // template x:Name on each tap; if the name changes, tapping does nothing.
            bionicCheckboxControl = GetTemplateChild("bionicCheckboxControl") as BionicCheckboxControl;

            if (bionicCheckboxControl == null)
                return;

            // The inner checkbox is InputTransparent, so only the row handles taps; the TwoWay
            // template binding carries the flipped value back into IsChecked.
            bionicCheckboxControl.IsChecked = !bionicCheckboxControl.IsChecked;
        }
    }
}
