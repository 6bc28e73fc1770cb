/*
 * Two styles for link buttons, Primary and Destructive.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Buttons;

public enum LinkButtonType
{
    Primary,
    Destructive,
}
