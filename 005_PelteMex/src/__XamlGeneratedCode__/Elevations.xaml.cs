/*
 * Registers named black Shadow resources that differ only in offset, blur radius and opacity, all
 * built once in the constructor.
 */
namespace __XamlGeneratedCode__
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute(@"Resources\Styles\Elevations.xaml")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public class __Type1B53E30F4EC8A975 : Microsoft.Maui.Controls.ResourceDictionary
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __Type1B53E30F4EC8A975()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Offsets are (x, y) points; positive y casts the shadow downward, as with ShadowLarge's
        /// (0, 20) at radius 25, and opacity 0.1 keeps most shadows faint.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            var resources = this;
            var nameScope67516e56 = new global::Microsoft.Maui.Controls.Internals.NameScope();
            var offset_81369bcc = default(global::Microsoft.Maui.Graphics.Point);
            offset_81369bcc = new global::Microsoft.Maui.Graphics.Point(0.0d,1.0d);
            var shadow_98ab0c1c = new global::Microsoft.Maui.Controls.Shadow();
            shadow_98ab0c1c.Offset = (global::Microsoft.Maui.Graphics.Point)offset_81369bcc;
            shadow_98ab0c1c.Radius = (float)2.0f;
            shadow_98ab0c1c.Opacity = (float)0.05f;
            shadow_98ab0c1c.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowSmall", shadow_98ab0c1c);
            var offset_667436a1 = default(global::Microsoft.Maui.Graphics.Point);
            offset_667436a1 = new global::Microsoft.Maui.Graphics.Point(0.0d,1.0d);
            var shadow_e8bc9258 = new global::Microsoft.Maui.Controls.Shadow();
            shadow_e8bc9258.Offset = (global::Microsoft.Maui.Graphics.Point)offset_667436a1;
            shadow_e8bc9258.Radius = (float)3.0f;
            shadow_e8bc9258.Opacity = (float)0.1f;
            shadow_e8bc9258.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowRegular", shadow_e8bc9258);
            var offset_a358cf81 = default(global::Microsoft.Maui.Graphics.Point);
            offset_a358cf81 = new global::Microsoft.Maui.Graphics.Point(0.0d,4.0d);
            var shadow_e926bb17 = new global::Microsoft.Maui.Controls.Shadow();
            shadow_e926bb17.Offset = (global::Microsoft.Maui.Graphics.Point)offset_a358cf81;
            shadow_e926bb17.Radius = (float)6.0f;
            shadow_e926bb17.Opacity = (float)0.1f;
            shadow_e926bb17.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowMediumBottom", shadow_e926bb17);
            var offset_e11bb391 = default(global::Microsoft.Maui.Graphics.Point);
            offset_e11bb391 = new global::Microsoft.Maui.Graphics.Point(4.0d,0.0d);
            var shadow_1745757e = new global::Microsoft.Maui.Controls.Shadow();
            shadow_1745757e.Offset = (global::Microsoft.Maui.Graphics.Point)offset_e11bb391;
            shadow_1745757e.Radius = (float)6.0f;
            shadow_1745757e.Opacity = (float)0.1f;
            shadow_1745757e.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowMediumTop", shadow_1745757e);
            var offset_958970a9 = default(global::Microsoft.Maui.Graphics.Point);
            offset_958970a9 = new global::Microsoft.Maui.Graphics.Point(0.0d,20.0d);
            var shadow_082efd0c = new global::Microsoft.Maui.Controls.Shadow();
            shadow_082efd0c.Offset = (global::Microsoft.Maui.Graphics.Point)offset_958970a9;
            shadow_082efd0c.Radius = (float)25.0f;
            shadow_082efd0c.Opacity = (float)0.1f;
            shadow_082efd0c.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowLarge", shadow_082efd0c);
            var offset_56e2340d = default(global::Microsoft.Maui.Graphics.Point);
            offset_56e2340d = new global::Microsoft.Maui.Graphics.Point(0.0d,10.0d);
            var shadow_486a279c = new global::Microsoft.Maui.Controls.Shadow();
            shadow_486a279c.Offset = (global::Microsoft.Maui.Graphics.Point)offset_56e2340d;
            shadow_486a279c.Radius = (float)15.0f;
            shadow_486a279c.Opacity = (float)0.1f;
            shadow_486a279c.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowLargeBottom", shadow_486a279c);
            var offset_82c91378 = default(global::Microsoft.Maui.Graphics.Point);
            offset_82c91378 = new global::Microsoft.Maui.Graphics.Point(10.0d,0.0d);
            var shadow_1ff00aad = new global::Microsoft.Maui.Controls.Shadow();
            shadow_1ff00aad.Offset = (global::Microsoft.Maui.Graphics.Point)offset_82c91378;
            shadow_1ff00aad.Radius = (float)15.0f;
            shadow_1ff00aad.Opacity = (float)0.1f;
            shadow_1ff00aad.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowLargeTop", shadow_1ff00aad);
            var offset_0c982b43 = default(global::Microsoft.Maui.Graphics.Point);
            offset_0c982b43 = new global::Microsoft.Maui.Graphics.Point(0.0d,25.0d);
            var shadow_0fd3a4a0 = new global::Microsoft.Maui.Controls.Shadow();
            shadow_0fd3a4a0.Offset = (global::Microsoft.Maui.Graphics.Point)offset_0c982b43;
            shadow_0fd3a4a0.Radius = (float)50.0f;
            shadow_0fd3a4a0.Opacity = (float)0.25f;
            shadow_0fd3a4a0.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowExtraLarge", shadow_0fd3a4a0);
            var offset_f8cb331d = default(global::Microsoft.Maui.Graphics.Point);
            offset_f8cb331d = new global::Microsoft.Maui.Graphics.Point(0.0d,2.0d);
            var shadow_6f531680 = new global::Microsoft.Maui.Controls.Shadow();
            shadow_6f531680.Offset = (global::Microsoft.Maui.Graphics.Point)offset_f8cb331d;
            shadow_6f531680.Radius = (float)6.0f;
            shadow_6f531680.Opacity = (float)0.11f;
            shadow_6f531680.Brush = global::Microsoft.Maui.Controls.Brush.Black;
            resources.Add("ShadowSmallAllAround", shadow_6f531680);
            shadow_6f531680.transientNamescope = nameScope67516e56;
            shadow_0fd3a4a0.transientNamescope = nameScope67516e56;
            shadow_486a279c.transientNamescope = nameScope67516e56;
            shadow_1ff00aad.transientNamescope = nameScope67516e56;
            shadow_1745757e.transientNamescope = nameScope67516e56;
            shadow_e926bb17.transientNamescope = nameScope67516e56;
            shadow_082efd0c.transientNamescope = nameScope67516e56;
            shadow_e8bc9258.transientNamescope = nameScope67516e56;
            shadow_98ab0c1c.transientNamescope = nameScope67516e56;
        }
    }
}
