/*
 * Internal enum kept with the firmware's upper-case names, hence the suppressed naming rule. Only
 * the first member has an explicit value and the rest count up from it, so STAIR_DOWN_EXIT is 7.
 * Reordering or inserting members shifts every later value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    // From Rheo3 FirmwareGeneric/Sources/Common/esd.h
    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Avoid using pascal case because the naming here needs to be same as in the firmware source")]
    internal enum ESD_STATE
    {
        ESD_FALSE_POSITIVE_NONE = 0,
        ESD_FALSE_POSITIVE_STAIR_UP_ENTER_NOW_STOP,
        ESD_FALSE_POSITIVE_STAIR_DOWN_ENTER_NOW_STOP,
        ESD_FALSE_POSITIVE_NOW_STOP,
        ESD_FALSE_POSITIVE_STAIR_UP_ENTER,
        ESD_FALSE_POSITIVE_STAIR_UP_EXIT,
        ESD_FALSE_POSITIVE_STAIR_DOWN_ENTER,
        ESD_FALSE_POSITIVE_STAIR_DOWN_EXIT
    }
}
