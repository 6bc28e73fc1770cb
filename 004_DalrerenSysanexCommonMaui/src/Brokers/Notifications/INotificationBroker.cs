/*
 * Declares the local notification operations needed from Plugin.LocalNotification: checking and
 * requesting permission, showing a request, and observing taps on notification actions.
 */
using System;
using System.Threading.Tasks;
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Notifications;

internal interface INotificationBroker
{
    Task<bool> AreNotificationsEnabledAsync();
    Task<bool> RequestNotificationPermission();
    IObservable<NotificationActionEventArgs> RetrieveNotificationTappedObservable();
    Task<bool> ShowNotificationAsync(NotificationRequest notificationRequest);
}
