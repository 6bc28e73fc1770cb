/*
 * Wraps an inner Xeption as a cloud api validation error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiValidationException : Xeption
{
    public CloudApiValidationException(Xeption innerException)
        : base(message: "Cloud api validation error occurred", innerException)
    { }
}
