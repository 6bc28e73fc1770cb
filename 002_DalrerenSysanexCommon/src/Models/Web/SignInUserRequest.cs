/*
 * Carries the email and password given for signing in.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public class SignInUserRequest
{
    public string Email { get; set; }
    public string Password { get; set; }
}
