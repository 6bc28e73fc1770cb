/*
 * Common configuration extended for MAUI. The constructor fills app version, platform and OS
 * version from MAUI's AppInfo and DeviceInfo, so an instance must be created where those platform
 * APIs work. Leaving DefaultResourceManager null makes the builder skip localization.
 */
using System.Resources;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Dalreren.Sysanex.Common.Models.Configurations;

namespace Dalreren.Sysanex.Common.Maui.Models.Configurations;

public class CommonMauiConfiguration : CommonConfiguration
{
    public CommonMauiConfiguration()
    {
        this.AppVersion = AppInfo.Current.VersionString;
        this.Platform = DeviceInfo.Current.Platform.ToString();
        this.OSVersion = DeviceInfo.Current.VersionString;
    }

    public ResourceManager? DefaultResourceManager { get; set; }
    public bool DisableJobs { get; set; }
}
