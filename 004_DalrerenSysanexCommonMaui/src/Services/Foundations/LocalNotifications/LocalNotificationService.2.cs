/*
 * Shows local notifications, checks and requests notification permission, and exposes taps on
 * shown notifications, all through the injected notification broker. A LocalNotification is
 * converted into the plugin's NotificationRequest before it is shown, and tapped requests are
 * converted back, with Route carried in ReturningData. The task-returning methods run inside
 * TryCatch, which maps validation failures, missing permissions and any other exception to this
 * service's own exception types. The tap observable is not wrapped this way.
 */
using Dalreren.Sysanex.Common.Maui.Brokers.Notifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;
using Microsoft.Maui.ApplicationModel;
using Plugin.LocalNotification;
using System.Reactive.Linq;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications
{
    internal class LocalNotificationService(INotificationBroker notificationBroker) : ILocalNotificationService
    {
        /// <summary>
        /// This is a public settable property rather than a field, so each call uses whichever
        /// broker is assigned at that moment.
        /// </summary>
        public INotificationBroker NotificationBroker { get; set; } = notificationBroker;

        private delegate Task<bool> ReturningBoolFunction();

        /// <summary>
        /// The broker methods are passed as method groups, so they must match
        /// ReturningBoolFunction: no arguments and a Task&lt;bool&gt; result.
        /// </summary>
        public Task<bool> VerifyNotificationsAreEnabledAsync() => TryCatch(NotificationBroker.AreNotificationsEnabledAsync);
        public Task<bool> RequestNotificationPermission() => TryCatch(NotificationBroker.RequestNotificationPermission);

        public Task<bool> ShowNotificationAsync(LocalNotification notification) => TryCatch(async () =>
        {
            // Validation comes before conversion, so a null notification throws before
            // ConvertToNotificationRequest would dereference it.
            ValidateNotification(notification);
            var notificationRequest = ConvertToNotificationRequest(notification);
            return await NotificationBroker.ShowNotificationAsync(notificationRequest).ConfigureAwait(false);
        });

        /// <summary>
        /// Only events whose IsTapped is true pass the filter, and each is mapped back to a
        /// LocalNotification, with the request's ReturningData becoming Route. Errors from the
        /// broker's stream reach subscribers unmapped.
        /// </summary>
        public IObservable<LocalNotification> RetrieveNotificationTappedObservable() =>
            NotificationBroker.RetrieveNotificationTappedObservable()
            .Where(eventArgs => eventArgs.IsTapped)
            .Select(eventArgs => ConvertToNotificationRequest(eventArgs.Request));


        /// <summary>
        /// Id, the three text fields and Route map one to one. The iOS options set
        /// HideForegroundAlert on and PlayForegroundSound off for every notification shown.
        /// </summary>
        private static NotificationRequest ConvertToNotificationRequest(LocalNotification notification)
            => new()
            {
                NotificationId = notification.Id,
                Title = notification.Title,
                Subtitle = notification.Subtitle,
                Description = notification.Description,
                ReturningData = notification.Route,
                iOS = new Plugin.LocalNotification.iOSOption.iOSOptions
                {
                    HideForegroundAlert = true,
                    PlayForegroundSound = false,
                }
            };

        private static LocalNotification ConvertToNotificationRequest(NotificationRequest notification)
            => new()
            {
                Id = notification.NotificationId,
                Title = notification.Title,
                Subtitle = notification.Subtitle,
                Description = notification.Description,
                Route = notification.ReturningData,
            };

        /// <summary>
        /// Awaiting inside the try is what lets exceptions from the asynchronous broker call be
        /// caught here; a task returned without awaiting would let them pass through unmapped.
        /// </summary>
        private static async Task<bool> TryCatch(ReturningBoolFunction returningBoolFunction)
        {
            try
            {
                return await returningBoolFunction().ConfigureAwait(false);
            }
            catch (NullLocalNotificationException nullLocalNotificationException)
            {
                throw new LocalNotificationValidationException(nullLocalNotificationException);
            }
            catch (InvalidLocalNotificationException nullLocalNotificationException)
            {
                throw new LocalNotificationValidationException(nullLocalNotificationException);
            }
            catch (PermissionException permissionException)
            {
                // A PermissionException is treated as a dependency validation problem and nested
                // inside an InsufficientPermissionException.
                var insufficientPermissionException = new InsufficientPermissionException(permissionException);

                throw new LocalNotificationDependencyValidationException(insufficientPermissionException);
            }
            catch (Exception exception)
            {
                var failedLocalNotificationServiceException =
                    new FailedLocalNotificationServiceException(exception);

                throw new LocalNotificationServiceException(failedLocalNotificationServiceException);
            }
        }

        private static void ValidateNotification(LocalNotification notification)
        {
            ValidateNotificationIsNotNull(notification);

            // Every field is checked before anything is thrown, so all blank fields are reported
            // together. For example, Title "" and Description "  " with a non-blank Subtitle add
            // entries for Title and Description, each with "Value is required".
            Validate(
                (IsInvalid(notification.Title), "Title"),
                (IsInvalid(notification.Subtitle), "Subtitle"),
                (IsInvalid(notification.Description), "Description"));
        }

        private static void ValidateNotificationIsNotNull(LocalNotification notification)
        {
            if (notification is null)
            {
                throw new NullLocalNotificationException();
            }
        }

        /// <summary>
        /// Whitespace-only text counts as missing, the same as null or empty text.
        /// </summary>
        private static (bool Condition, string Message) IsInvalid(string text) =>
        (
            Condition: string.IsNullOrWhiteSpace(text),
            Message: "Value is required"
        );

        private static void Validate(params ((bool Condition, string Message) Condition, string parameterName)[] validations)
        {
            var invalidLocalNotificationException = new InvalidLocalNotificationException();

            foreach (((bool Condition, string Message) condition, string parameterName) in validations)
            {
                if (condition.Condition)
                {
                    invalidLocalNotificationException.UpsertDataList(
                        parameterName,
                        condition.Message);
                }
            }

            // The collected entries are handed to ThrowIfContainsErrors, and the resulting
            // InvalidLocalNotificationException is mapped by TryCatch to a
            // LocalNotificationValidationException.
            invalidLocalNotificationException.ThrowIfContainsErrors();
        }
    }
}
