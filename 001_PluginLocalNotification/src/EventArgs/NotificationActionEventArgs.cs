namespace Plugin.LocalNotification.EventArgs;

public delegate void NotificationActionTappedEventHandler(NotificationActionEventArgs e);

public class NotificationActionEventArgs : System.EventArgs
{
    public NotificationRequest Request { get; init; }

    public string? ActionId { get; init; }

    public bool IsTapped { get; init; }
}
