/*
 * Gets the current device's Client from the device-info client and wraps any failure in a
 * ClientServiceException, so callers deal with one exception type from this layer.
 */
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Clients.DeviceInfos;
using Dalreren.Sysanex.Common.Maui.Models.Clients.DeviceInfos.Exceptions;
using Dalreren.Sysanex.Common.Models;
using PelteMex.Models.Services.Foundations.Clients.Exceptions;

namespace PelteMex.Services.Foundations.Clients;

public class ClientService : IClientService
{
    private readonly IDeviceInfoClient deviceInfoClient;

    public ClientService(IDeviceInfoClient deviceInfoClient)
    {
        this.deviceInfoClient = deviceInfoClient;
    }

    public ValueTask<Client> GetCurrentClientAsync() =>
        TryCatch(async () => await this.deviceInfoClient.GetCurrentClient());

    private delegate ValueTask<Client> ReturningClientFunction();

    /// <summary>
    /// Awaits the supplied call and rethrows every failure wrapped in ClientServiceException. The
    /// DeviceInfoClientException branch and the general branch wrap the same way, with the caught
    /// exception as the inner one.
    /// </summary>
    private static async ValueTask<Client> TryCatch(ReturningClientFunction returningClientFunction)
    {
        try
        {
            return await returningClientFunction();
        }
        catch (DeviceInfoClientException deviceInfoClientException)
        {
            throw CreateAndLogServiceException(deviceInfoClientException);
        }
        catch (Exception exception)
        {
            throw CreateAndLogServiceException(exception);
        }
    }

    private static ClientServiceException CreateAndLogServiceException(Exception exception)
    {
        return new ClientServiceException(exception);
    }
}
