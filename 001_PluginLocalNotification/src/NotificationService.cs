/*
 * Builds and posts Android notifications with NotificationCompat from a NotificationRequest, or
 * hands requests with a ReturningDateTime to AndroidScheduleManager for later delivery.
 * CreateNotificationBuilder maps request fields onto the builder and resolves the small and large
 * icons from drawables or image bytes. It also attaches broadcast PendingIntents to
 * NotificationReceiver that carry the request JSON, button id and action code. Cancel and
 * CancelAll act on notifications by id, and the pending list is read from the schedule manager.
 * Every call uses the application context captured when the service is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Media;
using App = Android.App.Application;
using Context = Android.Content.Context;
using Intent = Android.Content.Intent;
using NotificationDefaults = Android.App.NotificationDefaults;
using PendingIntent = Android.App.PendingIntent;
using PendingIntentFlags = Android.App.PendingIntentFlags;
using static Plugin.LocalNotification.NotificationCenter;
using Android.OS;
using Plugin.LocalNotification.EventArgs;
using Plugin.LocalNotification.Json;

namespace Plugin.LocalNotification;

class NotificationService : INotificationService
{
    /// <summary>
    /// Application context taken at construction; every method dereferences it with !, so it must
    /// be non-null.
    /// </summary>
    readonly Context? context = App.Context;

    /// <summary>
    /// Show locale notification
    /// </summary>
    /// <param name="request"></param>
    public void Show(NotificationRequest request)
    {
        var notification = CreateNotificationBuilder(request);
        var notificationManager = NotificationManagerCompat.From(context!);

        // A request with a return time is handed to the schedule manager instead of being posted
        // now; the builder made above is posted only in the immediate branch.
        if (request.ReturningDateTime is not null)
        {
            AndroidScheduleManager.ScheduleNotification(context!, request);
        }
        else
        {
            notificationManager.Notify(request.NotificationId, notification.Build());
        }
    }

    /// <summary>
    /// Cancel notification for id
    /// </summary>
    /// <param name="id"></param>
    public void Cancel(int id)
    {
        var notificationManager = NotificationManagerCompat.From(context!);
        notificationManager.Cancel(id);
    }

    /// <summary>
    /// Cancel all notifications
    /// </summary>
    public void CancelAll()
    {
        var notificationManager = NotificationManagerCompat.From(context!);
        notificationManager.CancelAll();
    }

    /// <summary>
    /// Get a list of still visible notifications
    /// </summary>
    /// <returns></returns>
    public IReadOnlyList<NotificationRequest> GetPendingNotificationList()
    {
        return AndroidScheduleManager.GetAll(context!);
    }

    /// <summary>
    /// Creates a native notification builder.
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    NotificationCompat.Builder CreateNotificationBuilder(NotificationRequest request)
    {
        Bitmap? iconBitmap = null;
        // The app's own icon is the small icon unless a named drawable is found below.
        int smallIconId = context!.ApplicationInfo!.Icon;

        if (request.Android.IconSmallName.HasValue)
        {
            var resourceName = request.Android.IconSmallName.Value.ResourceName;
            if (!string.IsNullOrEmpty(resourceName))
            {
                int resIconId = context!.Resources!.GetIdentifier(resourceName, "drawable", context.PackageName);
                // GetIdentifier returns 0 when no drawable has that name, so the app icon is kept
                // in that case.
                if (resIconId != 0)
                {
                    smallIconId = resIconId;
                }
                iconBitmap = BitmapFactory.DecodeResource(context.Resources, resIconId);
            }
        }

        // A request image replaces any bitmap taken from the small icon; ResourceName is tried
        // before Binary.
        if(request.Image != null && request.Image.HasValue)
        {
            if(!string.IsNullOrWhiteSpace(request.Image.ResourceName))
            {
                int largeIconId = context!.Resources!.GetIdentifier(request.Image.ResourceName, "drawable", context.PackageName);
                // The decoded source is disposed at the end of this block, after GetCircleBitmap
                // has drawn it into a new bitmap.
                using var largeIcon = BitmapFactory.DecodeResource(context.Resources, largeIconId);

                iconBitmap = GetCircleBitmap(largeIcon);
            }
            else if(request.Image.Binary is not null)
            {
                using var bitmap = BitmapFactory.DecodeByteArray(request.Image.Binary, 0, request.Image.Binary.Length);
                iconBitmap = GetCircleBitmap(bitmap);
            }
        }

        // SetDefaults starts with no defaults here; a matching alert type below overwrites it, the
        // last call winning.
        var builder = new NotificationCompat.Builder(context, request.Android.ChannelId)
            .SetContentIntent(BuildPendingIntent(request))
            .SetExtras(request.ReturningData.ToBundle())
            .SetChannelId(request.Android.ChannelId)
            .SetAutoCancel(request.Android.AutoCancel)
            .SetDefaults(0)
            .SetLargeIcon(iconBitmap)
            .SetNumber(request.BadgeNumber)
            .SetOngoing(request.Android.Ongoing)
            .SetOnlyAlertOnce(request.Android.OnlyAlertOnce)
            .SetPriority((int)request.Android.Priority)
            .SetSound(request.Android.PlaySound ? Android.Net.Uri.Parse($"android.resource://{context!.PackageName}/{request.Android.SoundUri}") : null)
            .SetSubText(request.Android.SubText)
            .SetContentTitle(request.Title)
            .SetTimeoutAfter((long)request.Android.TimeoutAfter.TotalMilliseconds)
            .SetVisibility((int)request.Android.Visibility)
            .SetWhen(request.Android.When is not null ? new DateTimeOffset((DateTime)request.Android.When).ToUnixTimeMilliseconds() : 0)
            .SetSmallIcon(smallIconId);

        foreach (var button in request.Android.Button)
        {
            // Every button shares action 0; the button id in the extras is what
            // tells taps apart.
            builder.AddAction(0, button.Label, BuildPendingIntent(request, button, 0));
        }

        if (request.Android.MessagingStyle is not null)
        {
            var messagingStyle = new NotificationCompat.MessagingStyle((NotificationCompat.Person)request.Android.MessagingStyle.User);
            foreach (var message in request.Android.MessagingStyle.Messages)
            {
                messagingStyle.AddMessage(new NotificationCompat.MessagingStyle.Message(message.Label, message.Value, (NotificationCompat.Person)message.Person));
            }
            builder.SetStyle(messagingStyle);
        }

        if (request.Silent)
        {
            // Silent requests clear the vibration pattern; sound and defaults are set separately.
            builder.SetVibrate(null);
        }

        // Any non-zero value colorizes, including negative ints (high alpha bit set); 0 is
        // ignored.
        if (request.Android.ColorValue != 0)
        {
            builder.SetColor(request.Android.ColorValue);
            builder.SetColorized(true);
        }

        if (request.Android.IndeterminateProgressBar)
        {
            // Max and progress of 0 with indeterminate set to true show an animated bar with no
            // measured progress.
            builder.SetProgress(0, 0, true);
        }

        if (!string.IsNullOrEmpty(request.Android.Group))
        {
            builder.SetGroup(request.Android.Group);

            // The summary flag only applies inside a named group.
            if (request.Android.GroupSummary)
            {
                builder.SetGroupSummary(true);
            }
        }

        if (iconBitmap != null)
        {
            // Re-applies the large icon; a null bitmap is skipped here, leaving the earlier
            // SetLargeIcon call in place.
            builder.SetLargeIcon(iconBitmap);
        }

        // AlertType values other than these four leave the defaults at the 0 set in the builder
        // chain.
        switch (request.Android.AlertType)
        {
            case AndroidAlertType.All:
                builder.SetDefaults((int)NotificationDefaults.All);
                break;

            case AndroidAlertType.Lights:
                builder.SetDefaults((int)NotificationDefaults.Lights);
                break;

            case AndroidAlertType.Vibrate:
                builder.SetDefaults((int)NotificationDefaults.Vibrate);
                break;

            case AndroidAlertType.Sound:
                builder.SetDefaults((int)NotificationDefaults.Sound);
                break;
        }

        // add subtitle if exists
        if (!string.IsNullOrEmpty(request.Subtitle))
        {
            builder.SetContentText(request.Subtitle);
        }

        // add big body content if exists
        if (!string.IsNullOrEmpty(request.Description))
        {
            // A Description is expanded as big text; this SetStyle replaces any messaging style
            // set above, since the last style wins.
            var bigTextStyle = new NotificationCompat.BigTextStyle();
            bigTextStyle.BigText(request.Description);
            builder.SetStyle(bigTextStyle);
        }

        return builder;


        // Each call makes a new broadcast intent to NotificationReceiver holding the request JSON,
        // the button id (empty for the content tap) and the action code.
        PendingIntent BuildPendingIntent(NotificationRequest request, NotificationButton? button = null, int action = 0)
        {
            var intent = new Intent(context, typeof(NotificationReceiver));
            intent.PutExtra(NotificationReceiver.LocalNotificationKey, request.ToJson());
            intent.PutExtra(NotificationReceiver.ActionIdKey, button?.Id ?? string.Empty);
            intent.PutExtra(NotificationReceiver.ActionKey, action);
            // Immutable keeps the receiving side from altering the intent, and OneShot lets it
            // fire only once.
            const PendingIntentFlags flags = PendingIntentFlags.Immutable | PendingIntentFlags.OneShot;
            // Android matches PendingIntents by component and request code, not by extras, so a
            // random code keeps the content intent and each button's intent from replacing one
            // another.
            var reqCode = Guid.NewGuid().GetHashCode();
            var pending = PendingIntent.GetBroadcast(context, reqCode, intent, flags);
            return pending!;
        }

        // Produces a square bitmap whose side is the shorter source side; for example, a 200x100
        // source gives a 100x100 output with r = 50.
        static Bitmap GetCircleBitmap(Bitmap bitmap)
        {
            Bitmap? output;

            if (bitmap.Width > bitmap.Height)
            {
                output = Bitmap.CreateBitmap(bitmap.Height, bitmap.Height, Bitmap.Config.Argb8888);
            }
            else
            {
                output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Width, Bitmap.Config.Argb8888);
            }

            float r;

            if (bitmap.Width > bitmap.Height)
            {
                // The division is done on ints before the float assignment, so a height of 101
                // gives r = 50.
                r = bitmap.Height / 2;
            }
            else
            {
                r = bitmap.Width / 2;
            }

            var paint = new Paint
            {
                AntiAlias = true
            };

            var rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            var rectF = new RectF(rect);

            var backgroundColor = new Color(242, 242, 242);
            paint.Color = backgroundColor;

            var canvas = new Android.Graphics.Canvas(output!);

            // Clears the output to transparent so that areas outside the shape stay empty after
            // SrcIn.
            canvas.DrawARGB(0, 0, 0, 0);
            // Paints the mask: a rounded rectangle over the source bounds, clipped to the output
            // square; for a 100x100 source with r = 50 it is a full circle.
            canvas.DrawRoundRect(rectF, r, r, paint);

            // SrcIn keeps source pixels only where the mask was painted.
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, rect, rect, paint);

            return output!;
        }
    }
}
