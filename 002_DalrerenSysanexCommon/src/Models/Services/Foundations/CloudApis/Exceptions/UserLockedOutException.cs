/*
 * Signals a locked-out user with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class UserLockedOutException : Xeption
{
    public UserLockedOutException() : base("User is locked out")
    {
    }
}
