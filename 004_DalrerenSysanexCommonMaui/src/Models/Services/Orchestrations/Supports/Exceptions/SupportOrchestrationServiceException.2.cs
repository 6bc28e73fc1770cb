/*
 * Support orchestration service error wrapping an inner Xeption under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions
{
    public class SupportOrchestrationServiceException : Xeption
    {
        public SupportOrchestrationServiceException(Xeption innerException)
            : base("Support service error occurred", innerException)
        { }
    }
}
