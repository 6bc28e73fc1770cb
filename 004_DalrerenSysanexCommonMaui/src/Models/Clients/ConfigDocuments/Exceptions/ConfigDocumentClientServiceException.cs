/*
 * Wraps a config document service Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.ConfigDocuments.Exceptions;

public class ConfigDocumentClientServiceException(Xeption innerException)
    : Xeption(message: "Config docuemtn client service error occurred", innerException);
