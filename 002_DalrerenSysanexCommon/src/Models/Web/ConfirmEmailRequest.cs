/*
 * Pairs an email address with a confirmation code.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public class ConfirmEmailRequest
{
    public string Email { get; set; }
    public string Code { get; set; }
}
