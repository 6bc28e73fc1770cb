/*
 * Returns Wi-Fi names, and separately the names of connected networks, as string arrays.
 */
namespace Dalreren.Sysanex.Common.Services.WifiInfoServices;

public interface IWifiInfoService
{
    string[] GetWifiNames();

    string[] GetConnectedWifiNames();
}
