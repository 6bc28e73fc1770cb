/*
 * Internal notification layer whose four members match the broker's, except that showing and tap
 * events use the library's LocalNotification model instead of the plugin's request and
 * event-argument types.
 */
using Dalreren.Sysanex.Common.Maui.Brokers.Notifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;
using System.Buffers.Text;
using System.Reactive;
using System.Reactive.Linq;
using Plugin.LocalNotification;
using LocalNotification = Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.LocalNotification;
using Plugin.LocalNotification.EventArgs;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications
{
    internal interface ILocalNotificationService
    {
        /// <summary>
        /// Counterpart of the broker's notifications-enabled check, which answers with a Task of
        /// bool.
        /// </summary>
        Task<bool> VerifyNotificationsAreEnabledAsync();

        Task<bool> RequestNotificationPermission();

        Task<bool> ShowNotificationAsync(LocalNotification notification);

        IObservable<LocalNotification> RetrieveNotificationTappedObservable();
    }
}
