/*
 * Wraps an Xeption raised by localization service code under one fixed localization service-error
 * message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Localizations.Exceptions;

public class LocalizationServiceException : Xeption
{
    public LocalizationServiceException(Xeption innerException) : base("Localization service error occurred", innerException)
    {
    }
}
