namespace Dalreren.Sysanex.Common.Models.Web;

public class ChangePasswordRequest
{
    public string OldPassword { get; set; }
    public string NewPassword { get; set; }
}
