/*
 * Wraps an inner Xeption as a cloud api dependency error under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiDependencyException : Xeption
{
    public CloudApiDependencyException(Xeption innerException)
        : base(message: "Cloud api dependency error occurred", innerException)
    { }
}
