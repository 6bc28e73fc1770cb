/*
 * Signals, with a fixed message and no inner exception, that an email already exists.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class EmailAlreadyExistsException : Xeption
{
    public EmailAlreadyExistsException() : base("Email already exists")
    {
    }
}
