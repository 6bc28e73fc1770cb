/*
 * Job service error that wraps an inner Xeption under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Jobs.Exceptions
{
    public class JobServiceException : Xeption
    {
        public JobServiceException(Xeption innerException)
            : base("Job service error occurred", innerException)
        { }
    }
}
