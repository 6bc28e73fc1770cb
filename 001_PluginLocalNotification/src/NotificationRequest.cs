using Plugin.LocalNotification.AndroidOption;
using Plugin.LocalNotification.iOSOption;

namespace Plugin.LocalNotification;

public class NotificationRequest
{
    public int NotificationId { get; set; }

    public string? Title { get; set; }

    public string? Subtitle { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// Data handed back to the app when the notification is tapped.
    /// </summary>
    public string? ReturningData { get; set; }

    public NotificationImage? Image { get; set; }

    public AndroidOptions Android { get; set; } = new();

    public iOSOptions iOS { get; set; } = new();
}
