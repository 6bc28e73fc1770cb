/*
 * Wraps an inner Xeption from user-service work under one fixed error message.
 */
using Xeptions;

namespace PelteMex.Models.Services.Foundations.Users.Exceptions;

public class UserServiceException : Xeption
{
    public UserServiceException(Xeption innerException)
        : base(message: "User service error occurred", innerException)
    { }
}
