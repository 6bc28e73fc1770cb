/*
 * Internal copy of firmware operating states, named as in the firmware. No member has an explicit
 * value, so STATE_SHUTOFF is 0 and STATE_CHARGING is 12. Reordering any member changes the numbers
 * of all that follow.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    // From Rheo3 FirmwareGeneric/Sources/Common/states.h
    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Avoid using pascal case because the naming here needs to be same as in the firmware source")]
    internal enum STATE
    {
        STATE_SHUTOFF,
        STATE_RESET,
        STATE_HIBERNATE,
        STATE_CALIBRATION,
        STATE_NEUTRAL,
        STATE_WALK,
        STATE_STAIRS_UP,
        STATE_STAIRS_DOWN,
        STATE_RELAX,
        STATE_CHAIR_EXIT,
        STATE_MANUAL,
        STATE_DRIVING,
        STATE_CHARGING
    }
}
