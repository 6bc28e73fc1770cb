namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

/// <summary>
/// One body for every sign-in and account step; each step fills only the fields it needs, and
/// unset fields are left out of the JSON.
/// </summary>
public class CloudAuthenticationRequest
{
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string NewPassword { get; set; }
    public string Code { get; set; }
    public string RefreshToken { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Country { get; set; }
    public string CustomerNumber { get; set; }
    public string LanguageId { get; set; }
}
