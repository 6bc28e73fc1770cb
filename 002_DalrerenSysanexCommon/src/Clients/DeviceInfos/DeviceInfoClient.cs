/*
 * Fetches the current client from the device info service and reports any failure as a
 * DeviceInfoClientException. GetCurrentClient wraps the awaited service call in a
 * ReturningClientFunction lambda, and TryCatch awaits that lambda and translates whatever it
 * throws.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.DeviceInfos.Exceptions;
using Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;
using System;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Clients.DeviceInfos
{
    internal class DeviceInfoClient : IDeviceInfoClient
    {
        private readonly IDeviceInfoService deviceInfoService;

        private delegate ValueTask<Client> ReturningClientFunction();

        public DeviceInfoClient(IDeviceInfoService deviceInfoService) =>
            this.deviceInfoService = deviceInfoService;

        public ValueTask<Client> GetCurrentClient() =>
        TryCatch(async () =>
        {
            return await deviceInfoService.GetCurrentClientAsync();
        });

        private static async ValueTask<Client> TryCatch(ReturningClientFunction returningClientFunction)
        {
            try
            {
                return await returningClientFunction();
            }
            catch (Xeptions.Xeption clientValidationXeption)
            {
                // The caught Xeption is unwrapped one level: its InnerException, cast with as,
                // becomes the cause of the client exception. This clause comes first because C#
                // takes the first matching catch, and Exception would also match.
                throw new DeviceInfoClientException(clientValidationXeption.InnerException as Xeptions.Xeption);
            }
            catch (Exception exception)
            {
                // Anything else is wrapped in an Xeption, so the cause is kept.
                throw new DeviceInfoClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }
    }
}
