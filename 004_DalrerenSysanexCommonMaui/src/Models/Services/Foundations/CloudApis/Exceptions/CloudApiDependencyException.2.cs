/*
 * Cloud api dependency failure that keeps the dependency's Xeption as inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiDependencyException : Xeption
{
    public CloudApiDependencyException(Xeption innerException)
        : base(message: "Cloud api dependency error occurred", innerException)
    { }
}
