namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

/// <summary>
/// Tokens returned by sign-in and refresh; ExpiresIn is the access token's lifetime in seconds.
/// </summary>
public class CloudAuthenticationResponse
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public int ExpiresIn { get; set; }
}
