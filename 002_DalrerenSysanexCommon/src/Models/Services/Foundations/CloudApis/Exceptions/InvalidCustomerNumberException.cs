/*
 * Signals, with a fixed message and no inner exception, that a customer number is invalid.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class InvalidCustomerNumberException : Xeption
{
    public InvalidCustomerNumberException() : base("Invalid customer number")
    {
    }
}
