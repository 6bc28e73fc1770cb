/*
 * Declares asynchronous sign-in from a CloudAuthentication value and a synchronous log-out that
 * takes no arguments.
 */
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Authentications
{
    public interface IAuthenticationService
    {
        ValueTask AuthenticateAsync(CloudAuthentication cloudAuthentication);
        void LogOut();
    }
}
