namespace Dalreren.Sysanex.Common.Models.Web;

/// <summary>
/// The signed-in user's cloud profile; Name holds first and last name separated by a space.
/// </summary>
public class UserInfoResponse
{
    public string UserId { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public List<string> Permissions { get; set; } = new();
    public List<string> Roles { get; set; } = new();
}
