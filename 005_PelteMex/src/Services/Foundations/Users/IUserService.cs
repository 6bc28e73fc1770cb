/*
 * Declares asynchronous retrieval of the current User and an authentication check.
 */
using Dalreren.Sysanex.Common.Models;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Users
{
    public interface IUserService
    {
        ValueTask<User> GetCurrentUserAsync();
        ValueTask<bool> VerifyUserIsAuthenticatedAsync();
    }
}
