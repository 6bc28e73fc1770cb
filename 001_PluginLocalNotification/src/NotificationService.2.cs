/*
 * Shows notifications through the Windows App SDK notification manager and turns clicks back into
 * NotificationRequest results. Show lazily registers a single static manager, then builds a toast
 * whose argument carries the whole request as JSON. NotificationInvoked reads that argument back
 * and hands the rebuilt request to NotificationActionService. GetIconPath picks the logo image
 * from .png files next to the app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Windows.AppNotifications;
using Microsoft.Windows.AppNotifications.Builder;
using Plugin.LocalNotification.Json;

namespace Plugin.LocalNotification;

class NotificationService : INotificationService
{
    /// <summary>
    /// Shared by all instances and null until the first Show, so handler attachment and
    /// registration happen once per process.
    /// </summary>
    static AppNotificationManager? notificationManager;

    public void Show(NotificationRequest request)
    {
        if (notificationManager is null)
        {
            notificationManager = AppNotificationManager.Default;
            // The click handler is attached before Register so that activations are routed to it.
            notificationManager.NotificationInvoked += NotificationInvoked;
            notificationManager.Register();
        }

        // An ongoing Android request is shown with the incoming-call scenario; every other request
        // uses the default scenario.
        var scenarioValue = request.Android.Ongoing ? AppNotificationScenario.IncomingCall : AppNotificationScenario.Default;
        var builder = new AppNotificationBuilder().SetScenario(scenarioValue);

        AppNotification? notification;
        var iconPath = GetIconPath(request.Image);
        if (iconPath != null)
        {
            // The request JSON is stored as a toast argument so NotificationInvoked can rebuild
            // the full request from the click alone.
            notification = builder
                .AddArgument(NotificationCenter.LocalNotificationKey, request.ToJson())
                .AddText(request.Title ?? string.Empty)
                .AddText(request.Subtitle ?? string.Empty)
                .SetAppLogoOverride(new Uri(iconPath), AppNotificationImageCrop.Circle)
                .SetAttributionText(request.Description ?? string.Empty)
                .BuildNotification();

            // Marks the toast to be removed when the device restarts.
            notification.ExpiresOnReboot = true;
            notificationManager.Show(notification);
            return;
        }

        notification = builder
            .SetScenario(scenarioValue)
            .AddArgument(NotificationCenter.LocalNotificationKey, request.ToJson())
            .AddText(request.Title ?? string.Empty)
            .AddText(request.Subtitle ?? string.Empty)
            .SetAttributionText(request.Description ?? string.Empty)
            .BuildNotification();

        notification.ExpiresOnReboot = true;
        notificationManager.Show(notification);
        return;
    }

    public void Cancel(int id)
    {
    }

    public void CancelAll()
    {
    }

    public IReadOnlyList<NotificationRequest> GetPendingNotificationList()
    {
        return Array.Empty<NotificationRequest>();
    }

    static void NotificationInvoked(AppNotificationManager sender, AppNotificationActivatedEventArgs args)
    {
        try
        {
            // Looks up the argument by key; if it is absent the value is null, and the request
            // check below logs and returns.
            var notificationJson = args.Arguments.FirstOrDefault(x => x.Key == NotificationCenter.LocalNotificationKey).Value;
            var request = notificationJson?.ToObject<NotificationRequest>();

            if (request == null)
            {
                System.Diagnostics.Debug.WriteLine("Warning: NotificationReceiver was not able to deserialize notification data");
                return;
            }
            var provider = Plugin.LocalNotification.Utilities.ServiceProvider.GetRequiredService<NotificationActionService>();
            provider.CreateResult(request, NotificationAction.ActionClicked, args.Arguments.FirstOrDefault().Value, true);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Warning: NotificationReceiver was not able to receive notification Error: {ex.Message}");
        }
    }

    string? GetIconPath(NotificationImage? notificationImage)
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalNotificationUWP.png");
        // Falls back to LocalNotificationUWP.png in the app's base directory, or null when that
        // file is missing too.
        if (notificationImage is null || !notificationImage.HasValue)
            return File.Exists(path) ? path : null;

        if (!string.IsNullOrWhiteSpace(notificationImage.ResourceName))
        {
            // For ResourceName "logo" this checks BaseDirectory/logo.png; if that file is absent,
            // the default file is tried.
            var resourcePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{notificationImage.ResourceName}.png");
            if (File.Exists(resourcePath))
                return resourcePath;
        }

        return File.Exists(path) ? path : null;
    }
}
