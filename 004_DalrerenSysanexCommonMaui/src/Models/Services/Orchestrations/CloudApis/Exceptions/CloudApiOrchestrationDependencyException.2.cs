/*
 * Cloud API orchestration dependency error that wraps an inner Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions
{
    public class CloudApiOrchestrationDependencyException : Xeption
    {
        public CloudApiOrchestrationDependencyException(Xeption innerException)
            : base("Cloud api dependency error occurred", innerException)
        { }
    }
}
