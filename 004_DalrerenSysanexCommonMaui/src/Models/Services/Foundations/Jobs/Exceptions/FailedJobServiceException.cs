/*
 * Wraps any Exception as a failed job service error under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Jobs.Exceptions;

public class FailedJobServiceException : Xeption
{
    public FailedJobServiceException(Exception innerException)
        : base(message: "Failed job service error occurred", innerException)
    { }
}
