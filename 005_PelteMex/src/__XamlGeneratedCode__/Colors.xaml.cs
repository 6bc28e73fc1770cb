/*
 * Builds a resource dictionary of named colors and one linear gradient brush, with every entry
 * added in the constructor.
 */
namespace __XamlGeneratedCode__
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute(@"Resources\Styles\Colors.xaml")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public class __Type9196F823CB39552B : Microsoft.Maui.Controls.ResourceDictionary
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __Type9196F823CB39552B()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each Color takes red, green, blue and alpha floats from 0 to 1; the gradient runs from
        /// the top-right corner, and past offset 0.36 the last stop's color fills the rest.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            var resources = this;
            var nameScopedc11e760 = new global::Microsoft.Maui.Controls.Internals.NameScope();
            var color_fd59acbf = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.4627451f, 0.73333335f, 1.0f);
            resources.Add("Primary", color_fd59acbf);
            var color_84c8e102 = new global::Microsoft.Maui.Graphics.Color(0.1254902f, 0.5294118f, 0.76862746f, 1.0f);
            resources.Add("PrimarySlightlyLight", color_84c8e102);
            var color_3c1dd5d4 = new global::Microsoft.Maui.Graphics.Color(0.2509804f, 0.59607846f, 0.8f, 1.0f);
            resources.Add("PrimaryLight", color_3c1dd5d4);
            var color_33ba927b = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.3019608f, 0.47843137f, 1.0f);
            resources.Add("Primary600", color_33ba927b);
            var color_95c4a5ad = new global::Microsoft.Maui.Graphics.Color(0.5019608f, 0.73333335f, 0.8666667f, 1.0f);
            resources.Add("Primary300", color_95c4a5ad);
            var color_20a12c54 = new global::Microsoft.Maui.Graphics.Color(0.7490196f, 0.8666667f, 0.93333334f, 1.0f);
            resources.Add("Primary200", color_20a12c54);
            var color_83a2588c = new global::Microsoft.Maui.Graphics.Color(0.9372549f, 0.9647059f, 0.9843137f, 1.0f);
            resources.Add("Primary100", color_83a2588c);
            var color_f02999a3 = new global::Microsoft.Maui.Graphics.Color(0.2509804f, 0.2509804f, 0.2509804f, 1.0f);
            resources.Add("Gray600", color_f02999a3);
            var color_de0fb5ea = new global::Microsoft.Maui.Graphics.Color(0.4627451f, 0.4627451f, 0.4627451f, 1.0f);
            resources.Add("Gray500", color_de0fb5ea);
            var color_7fd99f9e = new global::Microsoft.Maui.Graphics.Color(0.7490196f, 0.7490196f, 0.7490196f, 1.0f);
            resources.Add("Gray400", color_7fd99f9e);
            var color_c84eeaf5 = new global::Microsoft.Maui.Graphics.Color(0.8627451f, 0.8627451f, 0.8627451f, 1.0f);
            resources.Add("Gray300", color_c84eeaf5);
            var color_3a5922ea = new global::Microsoft.Maui.Graphics.Color(0.9647059f, 0.9647059f, 0.9647059f, 1.0f);
            resources.Add("Gray200", color_3a5922ea);
            var color_2bdba9a1 = new global::Microsoft.Maui.Graphics.Color(0.98039216f, 0.98039216f, 0.98039216f, 1.0f);
            resources.Add("Gray100", color_2bdba9a1);
            var color_3f724916 = new global::Microsoft.Maui.Graphics.Color(1.0f, 1.0f, 1.0f, 1.0f);
            resources.Add("White", color_3f724916);
            var color_30595365 = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.0f, 0.0f, 1.0f);
            resources.Add("Black", color_30595365);
            var color_a3138f5c = new global::Microsoft.Maui.Graphics.Color(1.0f, 0.92156863f, 0.92156863f, 1.0f);
            resources.Add("Negative100", color_a3138f5c);
            var color_8fb8fd8f = new global::Microsoft.Maui.Graphics.Color(0.9137255f, 0.0f, 0.0f, 1.0f);
            resources.Add("Negative200", color_8fb8fd8f);
            var color_ee5e5739 = new global::Microsoft.Maui.Graphics.Color(0.8f, 0.0f, 0.0f, 1.0f);
            resources.Add("Negative300", color_ee5e5739);
            var color_c84ae86f = new global::Microsoft.Maui.Graphics.Color(0.92156863f, 1.0f, 0.9843137f, 1.0f);
            resources.Add("Positive100", color_c84ae86f);
            var color_93240fa6 = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.7607843f, 0.62352943f, 1.0f);
            resources.Add("Positive200", color_93240fa6);
            var color_65ea3009 = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.6392157f, 0.52156866f, 1.0f);
            resources.Add("Positive300", color_65ea3009);
            var color_7abfd7e6 = new global::Microsoft.Maui.Graphics.Color(1.0f, 0.972549f, 0.92156863f, 1.0f);
            resources.Add("Notice100", color_7abfd7e6);
            var color_a92f0a77 = new global::Microsoft.Maui.Graphics.Color(1.0f, 0.67058825f, 0.0f, 1.0f);
            resources.Add("Notice200", color_a92f0a77);
            var color_912e8cd9 = new global::Microsoft.Maui.Graphics.Color(0.7882353f, 0.4862745f, 0.03137255f, 1.0f);
            resources.Add("Notice300", color_912e8cd9);
            var color_3b4dfc1f = new global::Microsoft.Maui.Graphics.Color(0.9607843f, 0.7372549f, 0.2784314f, 1.0f);
            resources.Add("Notice500", color_3b4dfc1f);
            var color_ccffbd10 = new global::Microsoft.Maui.Graphics.Color(0.9372549f, 0.9647059f, 0.9843137f, 1.0f);
            resources.Add("Information100", color_ccffbd10);
            var color_e1df4adf = new global::Microsoft.Maui.Graphics.Color(0.2509804f, 0.59607846f, 0.8f, 1.0f);
            resources.Add("Information200", color_e1df4adf);
            var color_b92e35f3 = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.4627451f, 0.73333335f, 1.0f);
            resources.Add("Information300", color_b92e35f3);
            var brushic0_85a654c8 = new global::Microsoft.Maui.Controls.LinearGradientBrush();
            brushic0_85a654c8.StartPoint = new global::Microsoft.Maui.Graphics.Point(1.0d, 0.0d);
            brushic0_85a654c8.EndPoint = new global::Microsoft.Maui.Graphics.Point(0.4d, 1.0d);
            var gradientStopic1_b51c8e52 = new global::Microsoft.Maui.Controls.GradientStop();
            gradientStopic1_b51c8e52.Color = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.33333334f, 0.5294118f, 1.0f);
            gradientStopic1_b51c8e52.Offset = (float)0.12f;
            brushic0_85a654c8.GradientStops.Add(gradientStopic1_b51c8e52);
            var gradientStopic2_4af7d70f = new global::Microsoft.Maui.Controls.GradientStop();
            gradientStopic2_4af7d70f.Color = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.41568628f, 0.654902f, 1.0f);
            gradientStopic2_4af7d70f.Offset = (float)0.24f;
            brushic0_85a654c8.GradientStops.Add(gradientStopic2_4af7d70f);
            var gradientStopic3_249a68d4 = new global::Microsoft.Maui.Controls.GradientStop();
            gradientStopic3_249a68d4.Color = new global::Microsoft.Maui.Graphics.Color(0.0f, 0.4627451f, 0.73333335f, 1.0f);
            gradientStopic3_249a68d4.Offset = (float)0.36f;
            brushic0_85a654c8.GradientStops.Add(gradientStopic3_249a68d4);
            resources.Add("PrimaryGradient", brushic0_85a654c8);
            gradientStopic3_249a68d4.transientNamescope = nameScopedc11e760;
            gradientStopic2_4af7d70f.transientNamescope = nameScopedc11e760;
            gradientStopic1_b51c8e52.transientNamescope = nameScopedc11e760;
            brushic0_85a654c8.transientNamescope = nameScopedc11e760;
        }
    }
}
