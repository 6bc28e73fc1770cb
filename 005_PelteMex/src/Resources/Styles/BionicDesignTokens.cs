/*
 * Gives code typed access to the design resources registered in the running application's resource
 * dictionary: button and text styles, palette colors, shadows, corner shapes and font names. Each
 * property is a getter that looks up its key in Application.Current.Resources on every read and
 * casts the result. Nothing is cached, so a resource replaced at runtime is seen on the next read.
 * Reads need Application.Current to be set and its resources loaded. A missing key makes the
 * dictionary indexer throw, and an entry of another type makes the cast throw
 * InvalidCastException.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace PelteMex.Resources.Styles
{
    /// <summary>
    /// Holds no state of its own, so every instance reads the same application-wide dictionary;
    /// creating one per view or sharing one gives the same values.
    /// </summary>
    public class BionicDesignTokens
    {
        /// <summary>
        /// Key strings must match the keys declared in the resource dictionaries exactly, including
        /// case; a renamed resource breaks its getter only when it is first read, not at build
        /// time.
        /// </summary>
        public Style PrimaryButton => (Style)Application.Current.Resources["PrimaryButton"];
        public Style SecondaryButton => (Style)Application.Current.Resources["SecondaryButton"];
        public Style TertiaryButton => (Style)Application.Current.Resources["TertiaryButton"];
        public Style TextButton => (Style)Application.Current.Resources["TextButton"];

        /// <summary>
        /// Color entries are cast to Microsoft.Maui.Graphics.Color, so a key that holds a brush or
        /// another color type fails the cast instead of being converted.
        /// </summary>
        public Color PrimaryColor => (Color)Application.Current.Resources["Primary"];
        public Color PrimaryLightColor => (Color)Application.Current.Resources["PrimaryLight"];
        public Color Primary600Color => (Color)Application.Current.Resources["Primary600"];
        public Color Primary300Color => (Color)Application.Current.Resources["Primary300"];
        public Color Primary200Color => (Color)Application.Current.Resources["Primary200"];
        public Color Primary100Color => (Color)Application.Current.Resources["Primary100"];
        public Color Gray600Color => (Color)Application.Current.Resources["Gray600"];
        public Color Gray500Color => (Color)Application.Current.Resources["Gray500"];
        public Color Gray400Color => (Color)Application.Current.Resources["Gray400"];
        public Color Gray300Color => (Color)Application.Current.Resources["Gray300"];
        public Color Gray200Color => (Color)Application.Current.Resources["Gray200"];
        public Color Gray100Color => (Color)Application.Current.Resources["Gray100"];
        public Color WhiteColor => (Color)Application.Current.Resources["White"];
        public Color BlackColor => (Color)Application.Current.Resources["Black"];
        public Color Negative100Color => (Color)Application.Current.Resources["Negative100"];
        public Color Negative200Color => (Color)Application.Current.Resources["Negative200"];
        public Color Negative300Color => (Color)Application.Current.Resources["Negative300"];
        public Color Positive100Color => (Color)Application.Current.Resources["Positive100"];
        public Color Positive200Color => (Color)Application.Current.Resources["Positive200"];
        public Color Positive300Color => (Color)Application.Current.Resources["Positive300"];
        public Color Notice100Color => (Color)Application.Current.Resources["Notice100"];
        public Color Notice200Color => (Color)Application.Current.Resources["Notice200"];
        public Color Notice300Color => (Color)Application.Current.Resources["Notice300"];
        public Color Notice500Color => (Color)Application.Current.Resources["Notice500"];
        public Color Information100Color => (Color)Application.Current.Resources["Information100"];
        public Color Information200Color => (Color)Application.Current.Resources["Information200"];
        public Color Information300Color => (Color)Application.Current.Resources["Information300"];

        /// <summary>
        /// Each shadow getter reads its property name without the trailing Shadow, so
        /// ShadowSmallShadow reads the key ShadowSmall.
        /// </summary>
        public Shadow ShadowSmallShadow => (Shadow)Application.Current.Resources["ShadowSmall"];
        public Shadow ShadowRegularShadow => (Shadow)Application.Current.Resources["ShadowRegular"];
        public Shadow ShadowMediumBottomShadow => (Shadow)Application.Current.Resources["ShadowMediumBottom"];
        public Shadow ShadowLargeBottomShadow => (Shadow)Application.Current.Resources["ShadowLargeBottom"];
        public Shadow ShadowLargeShadow => (Shadow)Application.Current.Resources["ShadowLarge"];
        public Shadow ShadowExtraLargeShadow => (Shadow)Application.Current.Resources["ShadowExtraLarge"];
        public Shadow ShadowMediumTopShadow => (Shadow)Application.Current.Resources["ShadowMediumTop"];
        public Shadow ShadowLargeTopShadow => (Shadow)Application.Current.Resources["ShadowLargeTop"];

        /// <summary>
        /// Text styles are read under the same names as their properties, for example Header1 and
        /// Caption.
        /// </summary>
        public Style Header1 => (Style)Application.Current.Resources["Header1"];
        public Style Header2 => (Style)Application.Current.Resources["Header2"];
        public Style Subtitle1 => (Style)Application.Current.Resources["Subtitle1"];
        public Style Subtitle2 => (Style)Application.Current.Resources["Subtitle2"];
        public Style Body1 => (Style)Application.Current.Resources["Body1"];
        public Style Body2 => (Style)Application.Current.Resources["Body2"];
        public Style Caption => (Style)Application.Current.Resources["Caption"];

        /// <summary>
        /// Corner radii are stored and returned as RoundRectangle shapes, not as numeric radii, so
        /// the entry under each key must be a RoundRectangle.
        /// </summary>
        public RoundRectangle CornerRadiusExtraLarge => (RoundRectangle)Application.Current.Resources["CornerRadiusExtraLarge"];
        public RoundRectangle CornerRadiusLarge => (RoundRectangle)Application.Current.Resources["CornerRadiusLarge"];
        public RoundRectangle CornerRadiusMedium => (RoundRectangle)Application.Current.Resources["CornerRadiusMedium"];
        public RoundRectangle CornerRadiusSmall => (RoundRectangle)Application.Current.Resources["CornerRadiusSmall"];
        public RoundRectangle CornerRadiusExtraSmall => (RoundRectangle)Application.Current.Resources["CornerRadiusExtraSmall"];

        /// <summary>
        /// Font entries are cast to string; a null entry passes the cast and comes back as null.
        /// </summary>
        public string RegularFont => (string)Application.Current.Resources["RegularFont"];
        public string SemiboldFont => (string)Application.Current.Resources["SemiboldFont"];
        public string BoldFont => (string)Application.Current.Resources["BoldFont"];
        public string OutFitBoldFont => (string)Application.Current.Resources["OutFitBoldFont"];
        public string RegularItalicFont => (string)Application.Current.Resources["RegularItalicFont"];
    }
}
