namespace Plugin.LocalNotification;

public class NotificationImage
{
    public string? ResourceName { get; set; }

    public byte[]? Binary { get; set; }

    public bool HasValue => !string.IsNullOrWhiteSpace(ResourceName) || Binary is { Length: > 0 };
}
