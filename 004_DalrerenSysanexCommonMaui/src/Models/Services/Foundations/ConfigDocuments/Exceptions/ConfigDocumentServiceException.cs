/*
 * Wraps an inner Xeption as a config document service error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class ConfigDocumentServiceException : Xeption
{
    public ConfigDocumentServiceException(Xeption innerException)
        : base(message: "Config document service error occurred", innerException)
    { }
}
