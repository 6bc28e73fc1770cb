/*
 * Holds a refresh token, which object initializers must set because it is required.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public class RefreshRequest
{
    public required string RefreshToken { get; set; }
}
