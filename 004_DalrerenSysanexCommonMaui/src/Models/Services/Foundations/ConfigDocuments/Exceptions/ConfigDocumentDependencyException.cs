/*
 * Wraps an inner Xeption as a config document dependency error under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class ConfigDocumentDependencyException : Xeption
{
    public ConfigDocumentDependencyException(Xeption innerException)
        : base(message: "Config document dependency error occurred", innerException)
    { }
}
