/*
 * Exposes action status codes as static uint values, read from BionicConstants when the class is
 * first used; Unknown is fixed at 0xFFFF and is not taken from the constants.
 */
namespace Dalreren.Sysanex.Common.Models.Actions;

public static class ActionStatus
{
    public static readonly uint Unknown = 0xFFFF; //- Unknown
    public static readonly uint Cancelled = Constants.BionicConstants.Instance.Common.FLAGS_ACTION_RET.CANCELLED;
    public static readonly uint Completed = Constants.BionicConstants.Instance.Common.FLAGS_ACTION_RET.COMPLETED;
    public static readonly uint Running = Constants.BionicConstants.Instance.Common.FLAGS_ACTION_RET.RUNNING;
    public static readonly uint CompletedWithError = Constants.BionicConstants.Instance.Common.FLAGS_ACTION_RET.COMPLETED_WITH_ERROR;
}
