/*
 * Wraps any underlying failure from the user service in one exception type with a fixed message,
 * keeping the original as the inner exception.
 */
using Xeptions;

namespace PelteMex.Models.Services.Foundations.Users.Exceptions;

public class FailedUserServiceException : Xeption
{
    public FailedUserServiceException(Exception innerException)
        : base(message: "Failed user service error occurred", innerException)
    { }
}
