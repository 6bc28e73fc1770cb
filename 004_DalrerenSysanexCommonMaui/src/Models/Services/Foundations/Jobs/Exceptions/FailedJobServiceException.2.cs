/*
 * Wraps any raw Exception from the job service in a Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Jobs.Exceptions
{
    public class FailedJobServiceException : Xeption
    {
        public FailedJobServiceException(Exception innerException)
            : base("Failed job service error occurred", innerException)
        { }
    }
}
