/*
 * Public notification entry point that shows and streams tapped notifications as the library's
 * LocalNotification model, plus a permission request.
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
