/*
 * Public local-notification API built on the LocalNotification model. It shows a notification,
 * requests permission, and delivers taps as LocalNotification values instead of plugin event args.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;

namespace Dalreren.Sysanex.Common.Maui.Clients.LocalNotifications
{
    public interface ILocalNotificationsClient
    {
        Task<bool> ShowNotificationAsync(LocalNotification notification);
        Task<bool> RequestNotificationPermission();
        IObservable<LocalNotification> RetrieveNotificationTappedObservable();
    }
}
