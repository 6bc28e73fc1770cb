/*
 * Holds a user's access and refresh tokens, their expiry, the current user id, and a user name and
 * password as settable strings.
 */
namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

public class BionicCredential
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public DateTimeOffset Expires { get; set; }
    public string CurrentUserId { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
}
