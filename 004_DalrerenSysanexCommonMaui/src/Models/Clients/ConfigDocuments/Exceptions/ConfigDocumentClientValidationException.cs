/*
 * Wraps a config document validation Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.ConfigDocuments.Exceptions;

public class ConfigDocumentClientValidationException(Xeption innerException)
    : Xeption(message: "Config document client validation error occurred", innerException);
