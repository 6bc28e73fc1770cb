/*
 * Exposes named theme colors as properties that look up same-named entries in the running
 * application's resource dictionary on every read. Each getter calls Resolve with no argument, and
 * CallerMemberName supplies the property's own name as the key, so TextDark reads the resource
 * "TextDark". Nothing is cached, so a changed or replaced application resource is seen on the next
 * read. Application.Current must already exist when any property is read.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Resources.Styles
{
    public static class ColorTokens
    {
        // The backing Application-level resource keys must use the same
        // names as their ColorTokens counterparts.
        private static T Resolve<T>([CallerMemberName] string key = null)
        {
            // The result of TryGetValue is ignored. When the key is absent, value stays null and
            // the property returns null instead of throwing. If Application.Current is null, this
            // line throws NullReferenceException.
            Application.Current.Resources.TryGetValue(key, out var value);
            // The cast does no conversion. A null value becomes a null Color, while an entry of
            // another type, such as a string or a brush, throws InvalidCastException.
            return (T)value;
        }

        // ─── General ───
        public static Color TextDark => Resolve<Color>();
        /// <summary>
        /// Each getter runs a separate lookup. Reading TextLight twice searches the dictionary
        /// twice and can return different instances if the resource was replaced in between.
        /// </summary>
        public static Color TextLight => Resolve<Color>();
        public static Color TextDisabled => Resolve<Color>();
        public static Color TextWhite => Resolve<Color>();
        public static Color TextBlue => Resolve<Color>();
        public static Color BackgroundDark => Resolve<Color>();
        public static Color BackgroundDark2 => Resolve<Color>();
        public static Color BackgroundLight => Resolve<Color>();
        public static Color BackgroundDefault => Resolve<Color>();
        public static Color BorderDark => Resolve<Color>();
        public static Color BorderLight => Resolve<Color>();
        public static Color BorderWhite => Resolve<Color>();
        public static Color BorderHighlight => Resolve<Color>();
        public static Color IconsFunctionalDark => Resolve<Color>();
        public static Color IconsFunctional => Resolve<Color>();
        public static Color IconsActive => Resolve<Color>();
        public static Color IconsDisabled => Resolve<Color>();
        public static Color IconsDecorative => Resolve<Color>();
        public static Color ButtonsLinks => Resolve<Color>();
        public static Color ButtonsOnTap => Resolve<Color>();
        public static Color ButtonsDisabled => Resolve<Color>();

        // ─── Feedback ───
        public static Color PositiveDark => Resolve<Color>();
        /// <summary>
        /// The feedback keys are the property names with the same casing, for example
        /// "PositiveLight" or "WarningDarkBackground".
        /// </summary>
        public static Color PositiveLight => Resolve<Color>();
        public static Color PositiveBackground => Resolve<Color>();
        public static Color PositiveDisabled => Resolve<Color>();
        public static Color NegativeDark => Resolve<Color>();
        public static Color NegativeLight => Resolve<Color>();
        public static Color NegativeBackground => Resolve<Color>();
        public static Color NegativeDisabled => Resolve<Color>();
        public static Color WarningDark => Resolve<Color>();
        public static Color WarningLight => Resolve<Color>();
        public static Color WarningDarkBackground => Resolve<Color>();
        public static Color WarningLightBackground => Resolve<Color>();
        public static Color WarningDisabled => Resolve<Color>();
        public static Color NoticeLight => Resolve<Color>();
        public static Color NoticeBackground => Resolve<Color>();
        public static Color InformationDark => Resolve<Color>();
        public static Color InformationLight => Resolve<Color>();
        public static Color InformationDisabled => Resolve<Color>();
        public static Color InformationDarkBackground => Resolve<Color>();
        public static Color InformationBackground => Resolve<Color>();
        public static Color Chart1 => Resolve<Color>();
        public static Color Chart2 => Resolve<Color>();
        public static Color Chart3 => Resolve<Color>();
        public static Color Chart4 => Resolve<Color>();
        public static Color Chart5 => Resolve<Color>();

        // ─── Brand ───
        public static Color BrandBackgroundLight1 => Resolve<Color>();
        public static Color BrandBackgroundLight2 => Resolve<Color>();
        public static Color BrandBackgroundLight3 => Resolve<Color>();
        public static Color BrandBackgroundLight4 => Resolve<Color>();
        public static Color BrandHighlight => Resolve<Color>();
        public static Color BrandBackgroundDark => Resolve<Color>();
        // Secondary variants
        public static Color BrandSecondaryBackgroundLight1 => Resolve<Color>();
        /// <summary>
        /// The secondary brand variants read their own keys, such as "BrandSecondaryHighlight".
        /// When one is missing, the result is null, and there is no fallback to the primary brand
        /// entry.
        /// </summary>
        public static Color BrandSecondaryBackgroundLight2 => Resolve<Color>();
        public static Color BrandSecondaryBackgroundLight3 => Resolve<Color>();
        public static Color BrandSecondaryBackgroundLight4 => Resolve<Color>();
        public static Color BrandSecondaryHighlight => Resolve<Color>();
        public static Color BrandSecondaryBackgroundDark => Resolve<Color>();

        // ─── Miscellaneous ───
        public static Color White => Resolve<Color>();
        /// <summary>
        /// IconsCritical, like every token here, returns null when the application defines no
        /// resource under that key.
        /// </summary>
        public static Color IconsCritical => Resolve<Color>();
    }
}
