/*
 * Synchronously supplies the current client id, the Client model and the screen-lock state.
 */
namespace Dalreren.Sysanex.Common.Brokers.DeviceInfos;
public interface IDeviceInfoBroker
{
    string GetCurrentClientId();
    Models.Client GetCurrentClient();
    bool IsScreenLocked();
}
