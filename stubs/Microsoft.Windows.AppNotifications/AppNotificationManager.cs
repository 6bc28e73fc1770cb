// Stand-in for Microsoft.Windows.AppNotifications (Windows App SDK): the manager keeps the notifications shown
// and Invoke raises NotificationInvoked with a notification's arguments, as a click on it does.
using System.Xml.Linq;

namespace Microsoft.Windows.AppNotifications;

public class AppNotification
{
    public AppNotification(string payload) => Payload = payload;

    public string Payload { get; }
    public bool ExpiresOnReboot { get; set; }
}

public class AppNotificationActivatedEventArgs
{
    public AppNotificationActivatedEventArgs(string argument)
    {
        Argument = argument;
        foreach (var pair in argument.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pair.Split('=', 2);
            Arguments[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
        }
    }

    public string Argument { get; }
    public IDictionary<string, string> Arguments { get; } = new Dictionary<string, string>();
}

public class AppNotificationManager
{
    readonly List<AppNotification> shown = new();

    public static AppNotificationManager Default { get; } = new();

    public event Action<AppNotificationManager, AppNotificationActivatedEventArgs>? NotificationInvoked;

    public bool IsRegistered { get; private set; }

    public IReadOnlyList<AppNotification> Shown => shown;

    public void Register() => IsRegistered = true;

    public void Show(AppNotification notification) => shown.Add(notification);

    /// <summary>What a click on a shown notification does: its launch arguments reach the handlers.</summary>
    public void Invoke(AppNotification notification) =>
        NotificationInvoked?.Invoke(this, new AppNotificationActivatedEventArgs(
            (string?)XDocument.Parse(notification.Payload).Root!.Attribute("launch") ?? string.Empty));
}
