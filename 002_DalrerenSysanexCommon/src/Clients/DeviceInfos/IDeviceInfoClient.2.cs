/*
 * Asynchronous counterpart that returns the current Client model as a ValueTask.
 */
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Clients.DeviceInfos;

public interface IDeviceInfoClient
{
    ValueTask<Client> GetCurrentClient();
}
