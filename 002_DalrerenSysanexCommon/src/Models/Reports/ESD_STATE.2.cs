/*
 * Internal false-positive states for stair entry, stair exit and stopping. NONE is 0 and the seven
 * later members are numbered 1 to 7 in order.
 */
namespace Dalreren.Sysanex.Common.Models.Reports;

internal enum ESD_STATE
{
    ESD_FALSE_POSITIVE_NONE = 0x00,
    ESD_FALSE_POSITIVE_STAIR_UP_ENTER_NOW_STOP,
    ESD_FALSE_POSITIVE_STAIR_DOWN_ENTER_NOW_STOP,
    ESD_FALSE_POSITIVE_NOW_STOP,
    ESD_FALSE_POSITIVE_STAIR_UP_ENTER,
    ESD_FALSE_POSITIVE_STAIR_UP_EXIT,
    ESD_FALSE_POSITIVE_STAIR_DOWN_ENTER,
    ESD_FALSE_POSITIVE_STAIR_DOWN_EXIT
}
