namespace Plugin.LocalNotification;

public static class NotificationCenter
{
    /// <summary>
    /// Key of the notification argument that carries the serialized request.
    /// </summary>
    public const string LocalNotificationKey = "LocalNotification";
}
