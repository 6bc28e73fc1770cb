/*
 * Wraps an inner Xeption from localization work under one fixed service-error message.
 */
using Xeptions;

namespace PelteMex.Models.Services.Foundations.Localizations.Exceptions;

public class LocalizationServiceException : Xeption
{
    public LocalizationServiceException(Xeption innerException)
        : base(message: "Localization service error occurred", innerException)
    { }
}
