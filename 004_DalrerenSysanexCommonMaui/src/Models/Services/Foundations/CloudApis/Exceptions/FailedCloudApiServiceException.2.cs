/*
 * Failed cloud api service error that accepts any Exception as cause, under a fixed message.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class FailedCloudApiServiceException : Xeption
{
    public FailedCloudApiServiceException(Exception innerException)
        : base(message: "Failed cloud api service error occurred", innerException)
    { }
}
