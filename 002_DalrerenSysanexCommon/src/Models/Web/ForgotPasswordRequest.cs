/*
 * Carries an email and a language code that defaults to en-US.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public class ForgotPasswordRequest
{
    public string Email { get; set; }
    public string Language { get; set; } = "en-US";
}
