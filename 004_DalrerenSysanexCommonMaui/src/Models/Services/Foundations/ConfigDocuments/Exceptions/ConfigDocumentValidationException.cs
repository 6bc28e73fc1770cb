/*
 * Wraps an inner Xeption as a config document validation error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class ConfigDocumentValidationException : Xeption
{
    public ConfigDocumentValidationException(Xeption innerException)
        : base(message: "Config document validation error occurred", innerException)
    { }
}
