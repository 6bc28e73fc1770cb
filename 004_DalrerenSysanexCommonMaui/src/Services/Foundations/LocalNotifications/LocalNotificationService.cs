/*
 * Maps between the app's LocalNotification model and the plugin's NotificationRequest, and sends
 * show, permission and enabled-state calls through a notification broker. Each call returning
 * Task<bool> runs inside TryCatch, which maps null or invalid notifications to validation
 * exceptions, platform permission failures to dependency validation exceptions, and anything else
 * to a service exception. Showing a notification validates it first, then converts it, then calls
 * the broker. Tapped notifications arrive from the broker as a stream, which is filtered to real
 * taps and converted back to the model.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;

using Dalreren.Sysanex.Common.Maui.Brokers.Notifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using Plugin.LocalNotification.iOSOption;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications;

internal class LocalNotificationService : ILocalNotificationService
{
    public LocalNotificationService(INotificationBroker notificationBroker)
    {
        NotificationBroker = notificationBroker;
    }

    public INotificationBroker NotificationBroker { get; set; }

    public Task<bool> VerifyNotificationsAreEnabledAsync() =>
        TryCatch(NotificationBroker.AreNotificationsEnabledAsync);

    public Task<bool> RequestNotificationPermission() =>
        TryCatch(NotificationBroker.RequestNotificationPermission);

    public Task<bool> ShowNotificationAsync(LocalNotification notification) =>
        TryCatch(async () =>
        {
            // Runs before conversion, so a null notification raises NullLocalNotificationException
            // here instead of a NullReferenceException when its fields are read.
            ValidateNotification(notification);
            var request = ConvertToNotificationRequest(notification);

            return await NotificationBroker.ShowNotificationAsync(request).ConfigureAwait(false);
        });

    /// <summary>
    /// Not wrapped in TryCatch; events whose IsTapped is false are dropped, and each remaining
    /// request is mapped back to a LocalNotification.
    /// </summary>
    public IObservable<LocalNotification> RetrieveNotificationTappedObservable() =>
        NotificationBroker.RetrieveNotificationTappedObservable()
            .Where(eventArgs => eventArgs.IsTapped)
            .Select(eventArgs => ConvertToNotificationRequest(eventArgs.Request));

    /// <summary>
    /// Copies the model's fields one to one, with Route going to ReturningData. It also sets iOS
    /// options so that a notification arriving while the app is in the foreground shows no alert
    /// and plays no sound.
    /// </summary>
    private static NotificationRequest ConvertToNotificationRequest(LocalNotification notification) =>
        new NotificationRequest
        {
            NotificationId = notification.Id,
            Title = notification.Title,
            Subtitle = notification.Subtitle,
            Description = notification.Description,
            ReturningData = notification.Route,

            iOS = new iOSOptions
            {
                HideForegroundAlert = true,

                PlayForegroundSound = false
            }
        };

    /// <summary>
    /// Reverse mapping of the overload above; it reads no iOS options.
    /// </summary>
    private static LocalNotification ConvertToNotificationRequest(NotificationRequest notification) =>
        new LocalNotification
        {
            Id = notification.NotificationId,
            Title = notification.Title,
            Subtitle = notification.Subtitle,
            Description = notification.Description,
            Route = notification.ReturningData,
        };

    /// <summary>
    /// ConfigureAwait(false) lets the continuation run off the captured context. The order of the
    /// catch clauses matters, because the final catch takes whatever the more specific ones above
    /// did not.
    /// </summary>
    private static async Task<bool> TryCatch(ReturningBoolFunction returningBoolFunction)
    {
        try
        {
            return await returningBoolFunction().ConfigureAwait(false);
        }
        catch (NullLocalNotificationException nullLocalNotification)
        {
            throw new LocalNotificationValidationException(nullLocalNotification);
        }
        catch (InvalidLocalNotificationException invalidLocalNotification)
        {
            throw new LocalNotificationValidationException(invalidLocalNotification);
        }
        catch (PermissionException permissionException)
        {
            // A PermissionException from the platform layer is reported as a dependency problem,
            // not as bad input from the caller.
            var insufficientPermission =
                new InsufficientPermissionException(permissionException);

            throw new LocalNotificationDependencyValidationException(insufficientPermission);
        }
        catch (Exception exception)
        {
            var failedLocalNotificationServiceException = new FailedLocalNotificationServiceException(exception);

            throw new LocalNotificationServiceException(failedLocalNotificationServiceException);
        }
    }

    private static void ValidateNotification(LocalNotification notification)
    {
        ValidateNotificationIsNotNull(notification);

        // Only the three text fields are checked; Id and Route accept any value.
        Validate(
            (IsInvalid(notification.Title), nameof(notification.Title)),
            (IsInvalid(notification.Subtitle), nameof(notification.Subtitle)),
            (IsInvalid(notification.Description), nameof(notification.Description)));
    }

    private static void ValidateNotificationIsNotNull(LocalNotification notification)
    {
        if (notification is null)
        {
            throw new NullLocalNotificationException();
        }
    }

    /// <summary>
    /// Pairs the failure flag with its message: null, empty or whitespace-only text fails with
    /// "Value is required".
    /// </summary>
    private static (bool Condition, string Message) IsInvalid(string text) => (
        Condition: string.IsNullOrWhiteSpace(text),
        Message: "Value is required");

    private static void Validate(params (
        (bool Condition, string Message) Validation, string ParamName) [] validations)
    {
        // One exception gathers every failing field, so an empty Title together with a null
        // Description yields two entries instead of stopping at the first.
        var invalidLocalNotificationException = new InvalidLocalNotificationException();

        foreach (var ((condition, message), parameterName) in validations)
        {
            if (condition)
            {
                invalidLocalNotificationException
                    .UpsertDataList(parameterName, message);
            }
        }

        invalidLocalNotificationException.ThrowIfContainsErrors();
    }

    private delegate Task<bool> ReturningBoolFunction();
}
