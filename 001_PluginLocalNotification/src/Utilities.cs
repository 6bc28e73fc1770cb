using Microsoft.Extensions.DependencyInjection;

namespace Plugin.LocalNotification;

static class Utilities
{
    /// <summary>
    /// The library's own services; NotificationActionService is one instance for the process.
    /// </summary>
    public static IServiceProvider ServiceProvider { get; } =
        new ServiceCollection().AddSingleton<NotificationActionService>().BuildServiceProvider();
}
