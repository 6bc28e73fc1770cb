/*
 * Exposes a card-style MAUI templated view through six bindable properties: a command, its
 * parameter, a title, a subtitle, and header and tail image sources. Each CLR property is a thin
 * wrapper that reads and writes its value through the BindableObject store with GetValue and
 * SetValue. Bindings, styles and code assignments therefore all act on the same storage. All six
 * properties default to null and bind TwoWay unless a binding names another mode. The constructor
 * loads the paired XAML markup of this partial class.
 */
using global::System;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Views.Controls.Card {
    /// <summary>
    /// BionicNavigationCardControl
    /// </summary>
    public partial class BionicNavigationCardControl : global::Microsoft.Maui.Controls.TemplatedView{
        /// <summary>
        /// CommandProperty
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty CommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Command", returnType: typeof(global::System.Windows.Input.ICommand), declaringType: typeof(global::Dalreren.Sysanex.Common.Maui.Views.Controls.Card.BionicNavigationCardControl), defaultValue: default(global::System.Windows.Input.ICommand), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        /// <summary>
        /// Gets or Sets Command
        /// </summary>
        public global::System.Windows.Input.ICommand Command { 
            // GetValue returns object, so the cast restores the ICommand type. When nothing has
            // been set, the result is the null default given to Create, so anything reading
            // Command must allow for null.
            get => (global::System.Windows.Input.ICommand)GetValue(BionicNavigationCardControl.CommandProperty);
            // Setting through SetValue rather than a backing field lets the property system raise
            // change notifications. Because the default mode is TwoWay, a binding that gives no
            // mode writes changes made here back to its source.
            set => SetValue(BionicNavigationCardControl.CommandProperty, value);
        }
        /// <summary>
        /// CommandParameterProperty
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty CommandParameterProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "CommandParameter", returnType: typeof(global::System.Object), declaringType: typeof(global::Dalreren.Sysanex.Common.Maui.Views.Controls.Card.BionicNavigationCardControl), defaultValue: default(global::System.Object), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        /// <summary>
        /// Gets or Sets CommandParameter
        /// </summary>
        public global::System.Object CommandParameter { 
            // The property was created with returnType object, so any value, including null, is
            // accepted and this cast cannot fail.
            get => (global::System.Object)GetValue(BionicNavigationCardControl.CommandParameterProperty);
            set => SetValue(BionicNavigationCardControl.CommandParameterProperty, value);
        }
        /// <summary>
        /// TitleProperty
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty TitleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Title", returnType: typeof(global::System.String), declaringType: typeof(global::Dalreren.Sysanex.Common.Maui.Views.Controls.Card.BionicNavigationCardControl), defaultValue: default(global::System.String), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        public global::System.String Title { 
            // default(string) is null, not an empty string, so an unset Title reads as null.
            get => (global::System.String)GetValue(BionicNavigationCardControl.TitleProperty);
            set => SetValue(BionicNavigationCardControl.TitleProperty, value);
        }
        /// <summary>
        /// SubtitleProperty
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty SubtitleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Subtitle", returnType: typeof(global::System.String), declaringType: typeof(global::Dalreren.Sysanex.Common.Maui.Views.Controls.Card.BionicNavigationCardControl), defaultValue: default(global::System.String), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        /// <summary>
        /// Gets or Sets Subtitle
        /// </summary>
        public global::System.String Subtitle { 
            // Like Title, an unset Subtitle returns null rather than an empty string.
            get => (global::System.String)GetValue(BionicNavigationCardControl.SubtitleProperty);
            set => SetValue(BionicNavigationCardControl.SubtitleProperty, value);
        }
        /// <summary>
        /// TailIconSourceProperty
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty TailIconSourceProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "TailIconSource", returnType: typeof(global::Microsoft.Maui.Controls.ImageSource), declaringType: typeof(global::Dalreren.Sysanex.Common.Maui.Views.Controls.Card.BionicNavigationCardControl), defaultValue: default(global::Microsoft.Maui.Controls.ImageSource), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        /// <summary>
        /// Gets or Sets TailIconSource
        /// </summary>
        public global::Microsoft.Maui.Controls.ImageSource TailIconSource { 
            // The value is stored as the given ImageSource instance, with no conversion in this
            // class. Unset, it is null, as with every property here.
            get => (global::Microsoft.Maui.Controls.ImageSource)GetValue(BionicNavigationCardControl.TailIconSourceProperty);
            set => SetValue(BionicNavigationCardControl.TailIconSourceProperty, value);
        }
        /// <summary>
        /// HeaderIconSourceProperty
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty HeaderIconSourceProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "HeaderIconSource", returnType: typeof(global::Microsoft.Maui.Controls.ImageSource), declaringType: typeof(global::Dalreren.Sysanex.Common.Maui.Views.Controls.Card.BionicNavigationCardControl), defaultValue: default(global::Microsoft.Maui.Controls.ImageSource), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        /// <summary>
        /// Gets or Sets HeaderIconSource
        /// </summary>
        public global::Microsoft.Maui.Controls.ImageSource HeaderIconSource { 
            // HeaderIconSource uses the same storage and TwoWay default as TailIconSource. The two
            // are independent, so setting one leaves the other unchanged.
            get => (global::Microsoft.Maui.Controls.ImageSource)GetValue(BionicNavigationCardControl.HeaderIconSourceProperty);
            set => SetValue(BionicNavigationCardControl.HeaderIconSourceProperty, value);
        }
        public BionicNavigationCardControl()
        {
            // InitializeComponent loads the XAML markup paired with this partial class. Anything
            // that markup declares, such as resources or a control template, is applied here,
            // before the constructor returns.
            this.InitializeComponent();
        }
    }
}
