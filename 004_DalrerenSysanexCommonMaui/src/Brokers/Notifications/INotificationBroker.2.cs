/*
 * Internal wrapper over Plugin.LocalNotification. It exposes notification taps as an observable of
 * action event args, checks and requests permission, and shows a NotificationRequest, reporting
 * the outcome as a bool.
 */
using Plugin.LocalNotification.EventArgs;
using Plugin.LocalNotification;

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
