/*
 * Wraps the connectivity service from the application's service container, passing its results
 * through and re-throwing its service and validation failures as client exceptions. Each catch
 * takes the caught exception's InnerException and hands it on as the new exception's cause.
 * Exceptions of any other type are not caught and pass through unchanged.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Clients.Connectivities;

public class ConnectivityClient : IConnectivityClient
{
    private readonly IConnectivityService connectivityService;

    /// <summary>
    /// The service is resolved when the client is built, so IPlatformApplication.Current must
    /// already be set and IConnectivityService registered, or GetRequiredService throws.
    /// </summary>
    public ConnectivityClient() =>
        this.connectivityService = IPlatformApplication.Current.Services.GetRequiredService<IConnectivityService>();

    public bool IsConnectedToInternet()
    {
        try
        {
            return this.connectivityService.IsConnectedToInternet();
        }
        catch (ConnectivityServiceException connectivityServiceException)
        {
            // The 'as Xeption' cast gives null when the inner exception is not an Xeption, and
            // that null becomes the cause.
            throw new ConnectivityClientServiceException(connectivityServiceException.InnerException as Xeption);
        }
    }

    /// <summary>
    /// Validation failures are caught before service failures, so each kind maps to its own client
    /// exception type.
    /// </summary>
    public void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler)
    {
        try
        {
            this.connectivityService.RegisterConnectivityChangedEventHandler(connectivityChangedEventHandler);
        }
        catch (ConnectivityValidationException connectivityValidationException)
        {
            throw new ConnectivityClientValidationException(connectivityValidationException.InnerException as Xeption);
        }
        catch (ConnectivityServiceException connectivityServiceException)
        {
            throw new ConnectivityClientServiceException(connectivityServiceException.InnerException as Xeption);
        }
    }
}
