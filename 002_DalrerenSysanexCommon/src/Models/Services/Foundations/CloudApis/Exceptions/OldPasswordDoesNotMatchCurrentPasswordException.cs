/*
 * Signals, with a fixed message and no inner exception, that the old password given differs from
 * the current one.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class OldPasswordDoesNotMatchCurrentPasswordException : Xeption
{
    public OldPasswordDoesNotMatchCurrentPasswordException() : base("Old password does not match current password")
    {
    }

}
