/*
 * Handles an intent carrying a serialized notification request: it reads the request JSON and the
 * action extras, rebuilds the NotificationRequest, and passes it with an action code and button id
 * to NotificationActionService. All work runs under NotificationCenter.LockObject, and any failure
 * is only written to debug output.
 */
using System;
using System.Diagnostics;
using System.Text.Json;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Microsoft.Extensions.DependencyInjection;
using Plugin.LocalNotification.Json;
using static Plugin.LocalNotification.NotificationCenter;
using Exception = System.Exception;
using Intent = Android.Content.Intent;

namespace Plugin.LocalNotification;

[Service(Permission = Android.Manifest.Permission.BindJobService, Exported = true)]
class NotificationReceiverService : IntentService
{
    protected NotificationReceiverService(IntPtr ptr, Android.Runtime.JniHandleOwnership handle)
        : base(ptr, handle)
    {
    }

    protected override void OnHandleIntent(Intent? intent)
    {
        // Holding the shared lock keeps this handling from running at the same time as other code
        // that locks the same object.
        lock (NotificationCenter.LockObject)
        {
            try
            {
                string? notificationJson = intent?.GetStringExtra(NotificationReceiver.LocalNotificationKey);
                if (notificationJson == null)
                {
                    Debug.WriteLine("Warning: NotificationReceiverService: Was not able to decode notification data");
                    return;
                }

                var request = JsonSerializer.Deserialize<NotificationRequest>(notificationJson, NotificationJsonContext.Default.NotificationRequest);
                if (request is null)
                {
                    Debug.WriteLine("Warning: NotificationReceiverService: Was not able to deserialize notification data");
                    return;
                }

                // A missing button id becomes an empty string, matching the empty id written when
                // no button is involved.
                string actionId = intent!.GetStringExtra(NotificationReceiver.ActionIdKey) ?? string.Empty;
                int action = intent!.GetIntExtra(NotificationReceiver.ActionKey, 0);
                var provider = ServiceProvider.GetRequiredService<NotificationActionService>();
                // The int extra is an offset from ActionCreated, so with the default 0 the result
                // is reported as ActionCreated itself.
                provider.CreateResult(request, NotificationAction.ActionCreated + action, actionId);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Warning: NotificationReceiverService: Decoding notification data Error: {ex.Message}");
            }
        }
    }
}
