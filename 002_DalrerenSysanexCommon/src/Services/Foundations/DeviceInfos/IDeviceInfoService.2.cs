/*
 * Internal contract that returns the current Client asynchronously.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;

internal interface IDeviceInfoService
{
    Task<Client> GetCurrentClientAsync();
}
