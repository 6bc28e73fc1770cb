/*
 * Forwards local notification calls to an injected ILocalNotificationService and returns its
 * results and its tapped-notification observable unchanged. Only the permission request differs:
 * it runs on the main thread and carries the result out through a captured local.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications;

namespace Dalreren.Sysanex.Common.Maui.Clients.LocalNotifications;

internal class LocalNotificationsClient : ILocalNotificationsClient
{
    private readonly ILocalNotificationService localNotificationProcessingService;
    public LocalNotificationsClient(ILocalNotificationService localNotificationService) =>
        this.localNotificationProcessingService = localNotificationService;

    public async Task<bool> ShowNotificationAsync(LocalNotification notification) =>
        await this.localNotificationProcessingService.ShowNotificationAsync(notification).ConfigureAwait(false);

    public async Task<bool> RequestNotificationPermission()
    {
        bool? permissionGranted=null;

        // The request is marshalled onto the main thread, and the awaited delegate writes its
        // answer into the outer nullable.
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            var result = await this.localNotificationProcessingService.RequestNotificationPermission().ConfigureAwait(false);
            permissionGranted = result;
        }).ConfigureAwait(false);

        // Read only after the main-thread call has been awaited, by which point the delegate has
        // assigned the result unless it threw.
        return permissionGranted.Value;
    }

    public IObservable<LocalNotification> RetrieveNotificationTappedObservable() =>
        this.localNotificationProcessingService.RetrieveNotificationTappedObservable();
}
