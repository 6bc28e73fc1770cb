/*
 * Wraps a validation Xeption raised by cloud API code under one fixed validation-error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiValidationException : Xeption
{
    public CloudApiValidationException(Xeption innerException) : base("Cloud api validation error occurred", innerException)
    {
    }
}
