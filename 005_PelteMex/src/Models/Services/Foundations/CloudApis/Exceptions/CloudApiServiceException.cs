/*
 * Wraps an inner Xeption from cloud API work under one fixed service-error message.
 */
using Xeptions;

namespace PelteMex.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiServiceException : Xeption
{
    public CloudApiServiceException(Xeption innerException)
        : base(message: "Cloud api service error occurred", innerException)
    { }
}
