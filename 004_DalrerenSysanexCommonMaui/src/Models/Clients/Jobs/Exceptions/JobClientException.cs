/*
 * Wraps a job-related Xeption as the inner exception under a fixed client-level message, with no
 * other data.
 */
using Dalreren.Sysanex.Common.Maui.Models.Clients.Launchers.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Jobs.Exceptions;

public class JobClientException(Xeption innerException) 
    : Xeption(message: "Job client error occurred", innerException);
