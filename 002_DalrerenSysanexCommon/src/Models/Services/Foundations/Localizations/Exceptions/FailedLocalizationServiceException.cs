/*
 * Wraps any exception, not only an Xeption, raised by localization code under a fixed failed
 * localization service message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Localizations.Exceptions;

public class FailedLocalizationServiceException : Xeption
{
    public FailedLocalizationServiceException(Exception innerException) :
        base("Failed localization service error occurred", innerException)
    {
    }
}
