/*
 * Wraps a support Xeption as the inner exception under a fixed client-level message.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Supports.Exceptions;

public class SupportClientException(Xeption innerException) 
    : Xeption(message: "Support client error occurred", innerException);
