/*
 * Wraps an Xeption from a cloud API dependency under one fixed dependency-error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiDependencyException : Xeption
{
    public CloudApiDependencyException(Xeption innerException) : base("Cloud api dependency error occurred", innerException)
    {
    }
}
