/*
 * Internal operating states numbered implicitly from 0 (shutoff) to 12 (charging). Their position
 * in the list defines each value.
 */
namespace Dalreren.Sysanex.Common.Models.Reports;

internal enum STATE
{
    STATE_SHUTOFF = 0x0000,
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
