/*
 * Wraps any inner Exception, not only a Xeption, under a fixed client service message.
 */
using System;
using Xeptions;

namespace PelteMex.Models.Services.Foundations.Clients.Exceptions;

public class ClientServiceException : Xeption
{
    public ClientServiceException(Exception innerException)
        : base(message: "Client service error occurred", innerException)
    { }
}
