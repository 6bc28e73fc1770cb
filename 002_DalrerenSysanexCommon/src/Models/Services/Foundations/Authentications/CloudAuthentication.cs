/*
 * Pairs one cloud authentication request with its response in a single settable object.
 */
namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

public class CloudAuthentication
{
    public CloudAuthenticationRequest Request { get; set; }
    public CloudAuthenticationResponse Response { get; set; }

}
