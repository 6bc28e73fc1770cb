/*
 * One password rule: a pattern, an error message with a settable template, and a validity check.
 */
namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices;

public interface IPasswordVerification
{
    string Pattern { get; }

    string Error { get; }

    string ErrorTemplate { get; set; }

    bool IsValid(string input);
}
