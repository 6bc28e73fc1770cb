/*
 * Bridges the local notification plugin's singleton center. It exposes taps on notification
 * actions as an observable and forwards permission checks, permission requests and the showing of
 * notifications.
 */
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Notifications
{
    internal class NotificationBroker : INotificationBroker
    {
        /// <summary>
        /// FromEvent attaches a handler only when an observer subscribes and detaches it when that
        /// subscription is disposed. Each subscriber gets its own handler, and nothing is attached
        /// before the first subscription.
        /// </summary>
        public IObservable<NotificationActionEventArgs> RetrieveNotificationTappedObservable() =>
            Observable.FromEvent<NotificationActionTappedEventHandler, NotificationActionEventArgs>(
                handler => LocalNotificationCenter.Current.NotificationActionTapped += handler,
                handler => LocalNotificationCenter.Current.NotificationActionTapped -= handler);

        public async Task<bool> AreNotificationsEnabledAsync() =>
            await LocalNotificationCenter.Current.AreNotificationsEnabled().ConfigureAwait(false);

        public async Task<bool> RequestNotificationPermission() =>
            await LocalNotificationCenter.Current.RequestNotificationPermission().ConfigureAwait(false);

        public async Task<bool> ShowNotificationAsync(NotificationRequest notificationRequest) =>
            await LocalNotificationCenter.Current.Show(notificationRequest).ConfigureAwait(false);
    }
}
