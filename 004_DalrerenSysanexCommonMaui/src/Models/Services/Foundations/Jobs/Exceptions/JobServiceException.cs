/*
 * Wraps an inner Xeption as a job service error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Jobs.Exceptions;

public class JobServiceException : Xeption
{
    public JobServiceException(Xeption innerException)
        : base(message: "Job service error occurred", innerException)
    { }
}
