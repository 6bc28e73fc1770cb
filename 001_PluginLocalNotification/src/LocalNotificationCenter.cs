using Microsoft.Extensions.DependencyInjection;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification;

/// <summary>
/// Entry point of the library: shows requests through the platform's NotificationService and reports taps.
/// </summary>
public class LocalNotificationCenter
{
    readonly INotificationService notificationService = new NotificationService();

    LocalNotificationCenter()
    {
    }

    public static LocalNotificationCenter Current { get; } = new();

    public event NotificationActionTappedEventHandler NotificationActionTapped
    {
        add => Utilities.ServiceProvider.GetRequiredService<NotificationActionService>().NotificationActionTapped += value;
        remove => Utilities.ServiceProvider.GetRequiredService<NotificationActionService>().NotificationActionTapped -= value;
    }

    public Task<bool> Show(NotificationRequest request)
    {
        notificationService.Show(request);
        return Task.FromResult(true);
    }

    /// <summary>
    /// The Windows notification manager needs no permission, so notifications are always enabled.
    /// </summary>
    public Task<bool> AreNotificationsEnabled() => Task.FromResult(true);

    public Task<bool> RequestNotificationPermission() => Task.FromResult(true);
}
