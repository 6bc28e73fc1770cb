/*
 * Declares local-notification calls on the plugin's own types: showing a request, checking and
 * requesting permission, and an observable stream of tap events.
 */
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using System.Reactive.Linq;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Notifications
{
    internal interface INotificationBroker
    {
        IObservable<NotificationActionEventArgs> RetrieveNotificationTappedObservable();

        Task<bool> AreNotificationsEnabledAsync();

        Task<bool> RequestNotificationPermission();

        Task<bool> ShowNotificationAsync(NotificationRequest notificationRequest);
    }
}
