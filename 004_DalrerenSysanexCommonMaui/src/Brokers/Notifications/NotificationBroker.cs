/*
 * Adapts Plugin.LocalNotification's static LocalNotificationCenter to the broker interface. It
 * turns the action-tapped event into an observable and forwards the permission and show calls.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Notifications;

internal class NotificationBroker : INotificationBroker
{
    public IObservable<NotificationActionEventArgs> RetrieveNotificationTappedObservable()
    {
        // FromEvent attaches a handler when something subscribes and detaches it when that
        // subscription is disposed, so no handler sits on the event while nobody observes.
        return Observable.FromEvent<NotificationActionTappedEventHandler, NotificationActionEventArgs>(handler => LocalNotificationCenter.Current.NotificationActionTapped += handler,
                                           handler => LocalNotificationCenter.Current.NotificationActionTapped -= handler);
    }

    public async Task<bool> AreNotificationsEnabledAsync()
    {
        // ConfigureAwait(false) lets the result resume off the caller's context; callers that need
        // the UI thread must switch back themselves.
        return await LocalNotificationCenter.Current.AreNotificationsEnabled().ConfigureAwait(false);
    }

    public async Task<bool> RequestNotificationPermission()
    {
        return await LocalNotificationCenter.Current.RequestNotificationPermission().ConfigureAwait(false);
    }

    public async Task<bool> ShowNotificationAsync(NotificationRequest notificationRequest)
    {
        return await LocalNotificationCenter.Current.Show(notificationRequest).ConfigureAwait(false);
    }
}
