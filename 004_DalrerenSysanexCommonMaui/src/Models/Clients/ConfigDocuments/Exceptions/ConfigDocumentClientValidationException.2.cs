/*
 * Config document client validation failure that keeps an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.ConfigDocuments.Exceptions;

public class ConfigDocumentClientValidationException : Xeption
{
    public ConfigDocumentClientValidationException(Xeption innerException)
        : base(message: "Config document client validation error occurred", innerException)
    { }
}
