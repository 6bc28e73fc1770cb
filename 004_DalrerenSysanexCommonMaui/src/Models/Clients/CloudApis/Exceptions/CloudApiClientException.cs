/*
 * Wraps a cloud API Xeption as the inner exception under a fixed client-level message.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.CloudApis.Exceptions;

public class CloudApiClientException(Xeption innerException) 
    : Xeption(message: "Cloud api client error occurred", innerException);
