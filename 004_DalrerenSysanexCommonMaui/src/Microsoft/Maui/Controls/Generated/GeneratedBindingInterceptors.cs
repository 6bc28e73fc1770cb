namespace Microsoft.Maui.Controls.Generated
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.BindingSourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
    internal static class GeneratedBindingInterceptors
    {
        private static bool ShouldUseSetter(global::Microsoft.Maui.Controls.BindingMode mode, global::Microsoft.Maui.Controls.BindableProperty bindableProperty)
        {
            return mode is global::Microsoft.Maui.Controls.BindingMode.OneWayToSource or global::Microsoft.Maui.Controls.BindingMode.TwoWay ||
                mode is global::Microsoft.Maui.Controls.BindingMode.Default &&
                (bindableProperty.DefaultBindingMode is global::Microsoft.Maui.Controls.BindingMode.OneWayToSource or global::Microsoft.Maui.Controls.BindingMode.TwoWay);
        }
        private static bool ShouldUseSetter(global::Microsoft.Maui.Controls.BindingMode mode) =>
            mode is global::Microsoft.Maui.Controls.BindingMode.OneWayToSource or global::Microsoft.Maui.Controls.BindingMode.TwoWay or global::Microsoft.Maui.Controls.BindingMode.Default;
    }
}
