/*
 * Exposes the current client from the device-info service behind a wrapper that turns every
 * failure into a DeviceInfoClientException. GetCurrentClient passes an async lambda to TryCatch,
 * which awaits it, so exceptions raised during the await are caught and rewrapped as well as those
 * thrown before it.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.DeviceInfos.Exceptions;
using Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;
using System.Threading.Tasks;
using Xeptions;

namespace Dalreren.Sysanex.Common.Clients.DeviceInfos
{
    internal class DeviceInfoClient : IDeviceInfoClient
    {
        private readonly IDeviceInfoService deviceInfoService;

        public DeviceInfoClient(IDeviceInfoService deviceInfoService)
        {
            this.deviceInfoService = deviceInfoService;
        }

        public ValueTask<Client> GetCurrentClient() => TryCatch(async () =>
        await deviceInfoService.GetCurrentClientAsync());

        /// <summary>
        /// Awaiting inside the try is what brings asynchronous faults into these catch blocks;
        /// returning the ValueTask without awaiting would let them escape unwrapped.
        /// </summary>
        private static async ValueTask<Client> TryCatch(ReturningClientFunction returningClientFunction)
        {
            try
            {
                return await returningClientFunction();
            }
            catch (Xeption exception)
            {
                throw new DeviceInfoClientException(exception.InnerException as Xeption);
            }
            catch (Exception exception)
            {
                // Other exceptions are wrapped in an Xeption, so the wrapper keeps the cause.
                throw new DeviceInfoClientException(new Xeption(exception.Message, exception));
            }
        }

        /// <summary>
        /// The delegate shape TryCatch accepts, so any async call yielding a Client can be wrapped
        /// the same way.
        /// </summary>
        private delegate ValueTask<Client> ReturningClientFunction();
    }
}
