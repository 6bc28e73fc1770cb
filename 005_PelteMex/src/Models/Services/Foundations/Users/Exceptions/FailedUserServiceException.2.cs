/*
 * Wraps any inner Exception, not only a Xeption, under a fixed failed-user-service message.
 */
using System;
using Xeptions;

namespace PelteMex.Models.Services.Foundations.Users.Exceptions;

public class FailedUserServiceException : Xeption
{
    public FailedUserServiceException(Exception innerException)
        : base(message: "Failed user service error occurred", innerException)
    { }
}
