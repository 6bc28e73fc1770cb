/*
 * Exposes the connectivity service to callers, translating its exceptions into client exceptions
 * that carry the service exception's inner Xeption. Service failures become
 * ConnectivityClientServiceException. For handler registration, validation failures also become
 * ConnectivityClientValidationException.
 */
using System;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities;

namespace Dalreren.Sysanex.Common.Maui.Clients.Connectivities;

internal class ConnectivityClient : IConnectivityClient
{
    private IConnectivityService connectivityService;

    public ConnectivityClient(IConnectivityService connectivityService)
    {
        this.connectivityService = connectivityService;
    }

    /// <summary>
    /// Only ConnectivityServiceException is translated here; any other exception, including a
    /// validation one, reaches the caller unchanged.
    /// </summary>
    public bool IsConnectedToInternet()
    {
        try
        {
            return this.connectivityService.IsConnectedToInternet();
        }
        catch (ConnectivityServiceException connectivityServiceException)
        {
            // When the inner exception is not an Xeption, the as cast yields null and the client
            // exception is built with null.
            var connectivityClientServiceException = new ConnectivityClientServiceException(connectivityServiceException.InnerException as Xeptions.Xeption);

            throw connectivityClientServiceException;
        }
    }

    /// <summary>
    /// The service's validation exception maps to the client validation type and its service
    /// exception to the client service type. Other exceptions pass through.
    /// </summary>
    public void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler)
    {
        try
        {
            this.connectivityService.RegisterConnectivityChangedEventHandler(connectivityChangedEventHandler);
        }
        catch (ConnectivityValidationException connectivityValidationException)
        {
            var connectivityClientValidationException = new ConnectivityClientValidationException(connectivityValidationException.InnerException as Xeptions.Xeption);

            throw connectivityClientValidationException;
        }
        catch (ConnectivityServiceException connectivityServiceException)
        {
            var connectivityClientServiceException = new ConnectivityClientServiceException(connectivityServiceException.InnerException as Xeptions.Xeption);

            throw connectivityClientServiceException;
        }
    }
}
