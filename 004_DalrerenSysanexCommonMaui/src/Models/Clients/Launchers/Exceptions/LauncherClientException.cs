/*
 * Wraps a launcher Xeption as the inner exception under a fixed client-level message.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Launchers.Exceptions;

public class LauncherClientException(Xeption innerException) 
    : Xeption(message: "Launcher client error occurred", innerException);
