/*
 * Three size options, Small, Medium and Large, for button controls.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Buttons
{
    public enum ButtonSize
    {
        Small,
        Medium,
        Large
    }
}
