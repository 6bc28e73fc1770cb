/*
 * Wraps a device info Xeption as the inner exception under a fixed client-level message.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.DeviceInfos.Exceptions;

public class DeviceInfoClientException(Xeption innerException) 
    : Xeption(message: "Device info client error occurred", innerException);
