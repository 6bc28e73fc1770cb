// Stand-in for CommunityToolkit.Maui.Core: StatusBarStyle, the keyboard helpers and the colour helpers the project uses.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle { Default, LightContent, DarkContent }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    /// <summary>A desktop has no soft keyboard: typing goes to the focused input, so "showing the keyboard" is focusing it.</summary>
    public static class KeyboardExtensions
    {
        public static bool IsSoftKeyboardShowing(this ITextInput textInput) => textInput is VisualElement { IsFocused: true };

        public static Task<bool> ShowKeyboardAsync(this ITextInput textInput, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            return Task.FromResult(textInput is VisualElement element && element.Focus());
        }
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    /// <summary>A copy of the colour with one channel (0..1) replaced.</summary>
    public static class ColorConversionExtensions
    {
        public static Color WithRed(this Color color, double red) => new((float)red, color.Green, color.Blue, color.Alpha);

        public static Color WithGreen(this Color color, double green) => new(color.Red, (float)green, color.Blue, color.Alpha);

        public static Color WithBlue(this Color color, double blue) => new(color.Red, color.Green, (float)blue, color.Alpha);
    }
}
