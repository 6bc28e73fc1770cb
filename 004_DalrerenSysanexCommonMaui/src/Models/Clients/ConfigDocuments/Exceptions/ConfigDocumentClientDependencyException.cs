/*
 * Wraps a config document dependency Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.ConfigDocuments.Exceptions;

public class ConfigDocumentClientDependencyException(Xeption innerException)
    : Xeption(message: "Config document client dependency error occurred", innerException);
