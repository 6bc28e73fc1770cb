/*
 * Signals, with a fixed message and no inner exception, that a new password repeats the old one.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class NewPasswordIsSameAsOldPasswordException : Xeption
{
    public NewPasswordIsSameAsOldPasswordException() : base("New password is same as old password")
    {
    }

}
