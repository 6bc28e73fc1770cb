/*
 * Holds plain string keys for button styles: three size class names, then three button kinds, then
 * destructive versions of the same three kinds. Each string repeats its field name exactly.
 */
namespace Dalreren.Sysanex.Common.Maui.Resources.Styles
{
    public static class ButtonResourceKeys
    {
        public static string SmallButtonClass = "SmallButton";
        public static string MediumButtonClass = "MediumButton";
        public static string LargeButtonClass = "LargeButton";

        public static string PrimaryButton = "PrimaryButton";
        public static string SecondaryButton = "SecondaryButton";
        public static string GhostButton = "GhostButton";

        public static string DestructivePrimaryButton = "DestructivePrimaryButton";
        public static string DestructiveSecondaryButton = "DestructiveSecondaryButton";
        public static string DestructiveGhostButton = "DestructiveGhostButton";
    }
}
