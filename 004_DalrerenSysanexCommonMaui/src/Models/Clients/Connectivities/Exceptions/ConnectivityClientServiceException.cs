/*
 * Wraps a connectivity service Xeption as the inner exception under a fixed client-level message.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;

public class ConnectivityClientServiceException(Xeption innerException) 
    : Xeption(message: "Connectivity client service error occurred", innerException);
