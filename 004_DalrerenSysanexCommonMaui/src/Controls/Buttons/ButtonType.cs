/*
 * Visual button variants; each of the three base styles has a destructive counterpart.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Buttons
{
    public enum ButtonType
    {
        Primary,
        Secondary,
        Ghost,
        DestructivePrimary,
        DestructiveSecondary,
        DestructiveGhost
    }
}
