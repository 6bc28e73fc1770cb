/*
 * Defines a content view whose agreement text, header title and icon, checkbox text, and checked
 * and expanded flags are held as bindable properties so page markup can bind them, while
 * InitializeComponent builds its visual tree from the matching XAML partial.
 */
namespace PelteMex.Views.Controls.AgreementExpanders
{
    using Microsoft.Maui.Controls;

    public partial class AgreementExpanderControl : ContentView
    {
        /// <summary>
        /// Each property is registered with a null default and a OneWay default mode, so a binding
        /// that names no Mode copies values from its source into this control only and never writes
        /// them back.
        /// </summary>
        public static readonly BindableProperty AgreementProperty = BindableProperty.Create(nameof(Agreement), typeof(string), typeof(AgreementExpanderControl), null, Microsoft.Maui.Controls.BindingMode.OneWay);

        public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(AgreementExpanderControl), null, Microsoft.Maui.Controls.BindingMode.OneWay);

        public static readonly BindableProperty HeaderIconProperty = BindableProperty.Create(nameof(HeaderIcon), typeof(ImageSource), typeof(AgreementExpanderControl), null, Microsoft.Maui.Controls.BindingMode.OneWay);

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(AgreementExpanderControl), null, Microsoft.Maui.Controls.BindingMode.OneWay);

        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(AgreementExpanderControl), null, Microsoft.Maui.Controls.BindingMode.OneWay);

        public static readonly BindableProperty CheckboxTextProperty = BindableProperty.Create(nameof(CheckboxText), typeof(string), typeof(AgreementExpanderControl), null, Microsoft.Maui.Controls.BindingMode.OneWay);

        /// <summary>
        /// These wrappers go through GetValue and SetValue instead of backing fields, so values set
        /// by a binding, a style or code share one store and raise property-change notifications.
        /// </summary>
        public string Agreement
        {
            get => (string)this.GetValue(AgreementProperty);
            set => this.SetValue(AgreementProperty, value);
        }

        public string HeaderTitle
        {
            get => (string)this.GetValue(HeaderTitleProperty);
            set => this.SetValue(HeaderTitleProperty, value);
        }

        public ImageSource HeaderIcon
        {
            get => (ImageSource)this.GetValue(HeaderIconProperty);
            set => this.SetValue(HeaderIconProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)this.GetValue(IsCheckedProperty);
            set => this.SetValue(IsCheckedProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)this.GetValue(IsExpandedProperty);
            set => this.SetValue(IsExpandedProperty, value);
        }

        public string CheckboxText
        {
            get => (string)this.GetValue(CheckboxTextProperty);
            set => this.SetValue(CheckboxTextProperty, value);
        }

        public AgreementExpanderControl()
        {
            // Loads the XAML markup paired with this partial class and builds its visual tree;
            // without this call the view shows no content.
            InitializeComponent();
        }
    }
}
