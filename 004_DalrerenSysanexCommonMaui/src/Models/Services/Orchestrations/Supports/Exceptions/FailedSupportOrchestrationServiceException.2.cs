/*
 * Wraps any raw Exception from support orchestration in a Xeption with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions
{
    public class FailedSupportOrchestrationServiceException : Xeption
    {
        public FailedSupportOrchestrationServiceException(Exception innerException)
            : base("Failed support service error occurred", innerException)
        { }
    }
}
