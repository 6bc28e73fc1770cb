/*
 * Internal source of the current device's Client record. It returns a Task, whereas
 * IDeviceInfoClient returns a ValueTask.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;

internal interface IDeviceInfoService
{
    Task<Client> GetCurrentClientAsync();
}
