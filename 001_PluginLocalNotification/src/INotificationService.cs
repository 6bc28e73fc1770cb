namespace Plugin.LocalNotification;

/// <summary>
/// The platform's part: shows and cancels notifications through the system's notification manager.
/// </summary>
interface INotificationService
{
    void Show(NotificationRequest request);

    void Cancel(int id);

    void CancelAll();

    IReadOnlyList<NotificationRequest> GetPendingNotificationList();
}
