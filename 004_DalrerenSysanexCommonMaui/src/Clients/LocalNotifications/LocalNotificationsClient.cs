/*
 * Gives callers local notifications through the notification service. Showing a notification and
 * observing taps are passed straight through, while the permission request runs on the main
 * thread.
 */
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications;

namespace Dalreren.Sysanex.Common.Maui.Clients.LocalNotifications;

internal class LocalNotificationsClient : ILocalNotificationsClient
{
    private readonly ILocalNotificationService localNotificationProcessingService;

    public LocalNotificationsClient(ILocalNotificationService localNotificationService)
    {
        this.localNotificationProcessingService = localNotificationService;
    }

    public async Task<bool> ShowNotificationAsync(LocalNotification notification)
    {
        // No exception translation is done here; whatever the service throws reaches the caller.
        return await this.localNotificationProcessingService.ShowNotificationAsync(notification).ConfigureAwait(false);
    }

    public async Task<bool> RequestNotificationPermission()
    {
        bool? permissionGranted = null;
        // The service call runs on the main thread, and its result leaves the lambda through the
        // captured nullable variable.
        await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
        {
            var result = await this.localNotificationProcessingService.RequestNotificationPermission().ConfigureAwait(false);
            permissionGranted = result;
        }).ConfigureAwait(false);
        
        // False is returned if the lambda never assigned a value. An exception from the service
        // propagates out of the await instead.
        return permissionGranted ?? false;
    }

    public IObservable<LocalNotification> RetrieveNotificationTappedObservable()
    {
        // The observable comes straight from the service, so subscription and disposal behave as
        // the service defines them.
        return this.localNotificationProcessingService.RetrieveNotificationTappedObservable();
    }
}
