/*
 * Shows a notification request through LocalNotificationCenter.Current, then clicks it through
 * AppNotificationManager.Default. It checks that NotificationActionTapped receives the same
 * request back. The manager's Shown, IsRegistered and Invoke let the test read the shown payload
 * and raise the click itself.
 */
using System.Xml.Linq;
using Microsoft.Windows.AppNotifications;
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using Plugin.LocalNotification.Json;
using Xunit;

namespace Plugin.LocalNotification.Tests;

public class LocalNotificationCenterTests
{
    [Fact]
    public async Task ShownRequestReachesTheManagerAndItsClickRaisesNotificationActionTapped()
    {
        var request = new NotificationRequest
        {
            NotificationId = 7,
            Title = "Firmware updated",
            Subtitle = "Device 1234",
            Description = "The update is complete",
            ReturningData = "//validation",
        };
        NotificationActionEventArgs? tapped = null;
        NotificationActionTappedEventHandler handler = e => tapped = e;
        // The handler is attached before Show so the tap raised by Invoke is caught. It is removed
        // in finally because Current is shared with other tests.
        LocalNotificationCenter.Current.NotificationActionTapped += handler;

        try
        {
            Assert.True(await LocalNotificationCenter.Current.Show(request));

            var manager = AppNotificationManager.Default;
            Assert.True(manager.IsRegistered);
            // Exactly one notification must have been shown.
            var notification = Assert.Single(manager.Shown);
            // The payload is XML whose first text element carries the title.
            Assert.Equal(request.Title, XDocument.Parse(notification.Payload).Descendants("text").First().Value);

            AppNotificationActivatedEventArgs? invoked = null;
            manager.NotificationInvoked += (_, args) => invoked = args;
            manager.Invoke(notification);

            // The click's arguments hold the request as JSON under LocalNotificationKey, and
            // comparing ToJson output checks the round trip.
            var argument = invoked!.Arguments[NotificationCenter.LocalNotificationKey];
            Assert.Equal(request.ToJson(), argument);
            Assert.NotNull(tapped);
            Assert.True(tapped!.IsTapped);
            Assert.Equal(request.ToJson(), tapped.Request.ToJson());
            Assert.Equal(request.NotificationId, tapped.Request.NotificationId);
            Assert.Equal(request.ReturningData, tapped.Request.ReturningData);
        }
        finally
        {
            LocalNotificationCenter.Current.NotificationActionTapped -= handler;
        }
    }
}
