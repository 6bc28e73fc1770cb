/*
 * Shows a text tag as a MAUI templated view whose label text, background brush and control
 * template follow three bindable properties. When a template is applied, the view finds its named
 * Border and Label parts and pushes the current values into them. Later changes push only the
 * changed value. Changing TagSize swaps the whole template from application resources, which
 * applies the template again and re-reads the parts.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dalreren.Sysanex.Common.Maui.Controls.Tags
{
    public sealed class BionicTagControl : TemplatedView
    {
        /// <summary>
        /// Each control template must give its Border and Label these names, or the related updates
        /// do nothing.
        /// </summary>
        public const string Container = "Container";
        public const string TagLabel = "TagLabel";
        
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        [TypeConverter(typeof(BrushTypeConverter))]
        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public BionicTagSizeEnum TagSize
        {
            get => (BionicTagSizeEnum)GetValue(TagSizeProperty);
            set => SetValue(TagSizeProperty, value);
        }

        /// <summary>
        /// These stay null until a template is applied, or if the template lacks the part or it has
        /// another type; the updates below then skip silently.
        /// </summary>
        private Border? tagBorder;
        private Label? tagLabel;
        
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            tagBorder = GetTemplateChild(Container) as Border;
            tagLabel = GetTemplateChild(TagLabel) as Label;

            UpdateText();
            UpdateBackground();
            // This sets the same template instance again, which BindableObject ignores as
            // unchanged, so it does not loop.
            UpdateTagAppearance();
        }

        protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TextProperty.PropertyName)
            {
                UpdateText();
                return;
            }

            if (propertyName == FillProperty.PropertyName)
            {
                UpdateBackground();
                return;
            }

            if (propertyName == TagSizeProperty.PropertyName)
            {
                UpdateTagAppearance();
            }
        }

        void UpdateText() =>
            tagLabel?.Text = Text;

        void UpdateBackground() =>
            tagBorder?.Background = Fill;

        /// <summary>
        /// Only Small picks the small template; Regular and any other value pick the regular one.
        /// </summary>
        public void UpdateTagAppearance() =>
            ControlTemplate = TagSize == BionicTagSizeEnum.Small
                ? GetControlTemplateByName("SmallTagControlTemplate")
                : GetControlTemplateByName("RegularTagControlTemplate");

        /// <summary>
        /// This needs Application.Current to be set. If the key is missing, it returns null.
        /// </summary>
        static ControlTemplate GetControlTemplateByName(string name)
        {
            Application.Current!.Resources.TryGetValue(name, out var controlTemplate);
            return (ControlTemplate)controlTemplate!;
        }
        
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BionicTagControl), default(string));
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(BionicTagControl), default(Brush));
        /// <summary>
        /// Defaults to Regular, so a control that never sets TagSize gets the regular template.
        /// </summary>
        public static readonly BindableProperty TagSizeProperty = BindableProperty.Create(nameof(TagSize), typeof(BionicTagSizeEnum), typeof(BionicTagControl), defaultValueCreator: _ => BionicTagSizeEnum.Regular);
    }
}
