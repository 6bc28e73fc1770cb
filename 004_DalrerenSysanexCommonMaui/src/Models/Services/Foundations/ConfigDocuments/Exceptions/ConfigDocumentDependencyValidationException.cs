/*
 * Wraps an inner Xeption as a config document dependency validation error, and the inner error
 * must be an Xeption.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class ConfigDocumentDependencyValidationException : Xeption
{
    public ConfigDocumentDependencyValidationException(Xeption innerException)
        : base(message: "Config document dependency validation error occurred", innerException)
    { }
}
