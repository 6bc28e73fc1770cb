/*
 * Declares a contract that asynchronously yields the current Client model.
 */
using Dalreren.Sysanex.Common.Models;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Clients
{
    public interface IClientService
    {
        ValueTask<Client> GetCurrentClientAsync();
    }
}
