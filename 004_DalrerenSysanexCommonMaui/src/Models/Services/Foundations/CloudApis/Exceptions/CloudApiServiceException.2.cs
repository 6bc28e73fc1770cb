/*
 * Cloud api service failure that accepts any Exception as cause, not only an Xeption.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiServiceException : Xeption
{
    public CloudApiServiceException(Exception innerException)
        : base(message: "Cloud api service error occurred", innerException)
    { }
}
