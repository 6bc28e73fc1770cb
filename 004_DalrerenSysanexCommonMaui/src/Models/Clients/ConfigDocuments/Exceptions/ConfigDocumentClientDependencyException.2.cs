/*
 * Config document client failure from a dependency, keeping the dependency's Xeption under a fixed
 * message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.ConfigDocuments.Exceptions;

public class ConfigDocumentClientDependencyException : Xeption
{
    public ConfigDocumentClientDependencyException(Xeption innerException)
        : base(message: "Config document client dependency error occurred", innerException)
    { }
}
