/*
 * Wraps a connectivity validation Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;

public class ConnectivityClientValidationException(Xeption innerException) 
    : Xeption(message: "Connectivity client validation error occurred", innerException);
