/*
 * Internal notification service that works with LocalNotification models. It checks whether
 * notifications are enabled, requests permission, shows a notification and exposes taps as an
 * observable.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications
{
    internal interface ILocalNotificationService
    {
        Task<bool> VerifyNotificationsAreEnabledAsync();
        Task<bool> RequestNotificationPermission();
        Task<bool> ShowNotificationAsync(LocalNotification notification);
        IObservable<LocalNotification> RetrieveNotificationTappedObservable();
    }
}
