/*
 * Config document client service failure that keeps an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.ConfigDocuments.Exceptions;

public class ConfigDocumentClientServiceException : Xeption
{
    public ConfigDocumentClientServiceException(Xeption innerException)
        : base(message: "Config docuemtn client service error occurred", innerException)
    { }
}
