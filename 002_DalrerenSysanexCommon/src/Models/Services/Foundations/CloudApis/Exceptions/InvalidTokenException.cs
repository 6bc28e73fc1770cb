/*
 * Signals an invalid token using a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class InvalidTokenException : Xeption
{
    public InvalidTokenException() : base("Invalid token")
    {
    }

}
