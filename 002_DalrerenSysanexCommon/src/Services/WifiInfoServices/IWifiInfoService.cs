/*
 * Returns Wi-Fi network names, either all of them or only the connected ones.
 */
namespace Dalreren.Sysanex.Common.Services.WifiInfoServices;

public interface IWifiInfoService
{
    string[] GetWifiNames();
    string[] GetConnectedWifiNames();
}
