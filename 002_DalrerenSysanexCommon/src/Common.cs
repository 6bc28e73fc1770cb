/*
 * Two-valued direction enums, where Left and Up are the zero defaults.
 */
namespace Dalreren.Sysanex.Common
{
    public enum HorizontalDirection
    {
        Left,
        Right
    }
    public enum VerticalDirection
    {
        Up,
        Down
    }
}
