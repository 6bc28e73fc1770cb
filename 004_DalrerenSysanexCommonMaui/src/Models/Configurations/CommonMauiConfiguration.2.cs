/*
 * Library configuration that fills the inherited app version, platform and OS version from the
 * running device when constructed, and adds a default language, resource manager and job switch.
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
        AppVersion = AppInfo.Current.VersionString;
        Platform = DeviceInfo.Current.Platform.ToString();
        OSVersion = DeviceInfo.Current.VersionString;
    }

    public string DefaultLanguage { get; set; }
    /// <summary>
    /// When null, ConfigureLocalization skips localization setup and registers no localization
    /// broker.
    /// </summary>
    public ResourceManager DefaultResourceManager { get; set; }

    public bool DisableJobs { get; set; }
}
