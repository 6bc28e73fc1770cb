/*
 * Holds a device-info client and provides a wrapper that awaits a delegate returning a Client. Any
 * failure in that delegate, whether a DeviceInfoClientException or any other exception, is
 * rethrown as a ClientServiceException built from the original exception.
 */
using PelteMex.Models.Services.Foundations.Clients.Exceptions;
using Dalreren.Sysanex.Common.Clients.DeviceInfos;
using PelteMex.Extensions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Maui.Models.Clients.DeviceInfos.Exceptions;
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Patches;

namespace PelteMex.Services.Foundations.Clients;

public class ClientService : IClientService
{
    private readonly IDeviceInfoClient deviceInfoClient;

    public ClientService(IDeviceInfoClient deviceInfoClient) => this.deviceInfoClient = deviceInfoClient;

    /// <summary>
    /// Both catch branches build the same wrapper type, so a failing delegate reaches the caller
    /// only as a ClientServiceException. A successful result is returned unchanged.
    /// </summary>
    private static async ValueTask<Client> TryCatch(
        ReturningClientFunction returningClientFunction)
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

    private static ClientServiceException CreateAndLogServiceException(Exception exception) =>
        new ClientServiceException(exception);
    private delegate ValueTask<Client> ReturningClientFunction();
}
