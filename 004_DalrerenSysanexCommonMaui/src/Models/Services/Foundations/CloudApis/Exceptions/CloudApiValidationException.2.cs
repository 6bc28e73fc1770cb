/*
 * Cloud api validation failure that keeps an Xeption cause as inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiValidationException : Xeption
{
    public CloudApiValidationException(Xeption innerException)
        : base(message: "Cloud api validation error occurred", innerException)
    { }
}
