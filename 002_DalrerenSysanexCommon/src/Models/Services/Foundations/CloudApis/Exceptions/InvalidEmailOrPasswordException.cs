/*
 * Signals a rejected email or password with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class InvalidEmailOrPasswordException : Xeption
{
    public InvalidEmailOrPasswordException() : base("Invalid email or password")
    {
    }
}
