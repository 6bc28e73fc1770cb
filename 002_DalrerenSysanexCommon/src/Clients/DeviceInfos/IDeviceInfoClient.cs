/*
 * Declares one lookup that yields the Client record for the current device as a ValueTask.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Clients.DeviceInfos;

public interface IDeviceInfoClient
{
    ValueTask<Client> GetCurrentClient();
}
