using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification;

public enum NotificationAction
{
    ActionClicked,
}

/// <summary>
/// Turns what the platform reports about a notification into the NotificationActionTapped event.
/// </summary>
class NotificationActionService
{
    public event NotificationActionTappedEventHandler? NotificationActionTapped;

    public void CreateResult(NotificationRequest request, NotificationAction action, string? actionId, bool isTapped)
    {
        NotificationActionTapped?.Invoke(new NotificationActionEventArgs
        {
            Request = request,
            ActionId = actionId,
            IsTapped = isTapped,
        });
    }
}
