/*
 * Exposes the current client and its id, and reports whether the screen is locked.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Brokers.DeviceInfos;

public interface IDeviceInfoBroker
{
    public string GetCurrentClientId();
    public Client GetCurrentClient();
    bool IsScreenLocked();
}
