// Stand-in for Microsoft.Windows.AppNotifications.Builder (Windows App SDK): builds the toast XML payload.
using System.Xml.Linq;

namespace Microsoft.Windows.AppNotifications.Builder;

/// <summary>
/// Only Default and IncomingCall exist in this stub, whereas the Windows App SDK enum also offers
/// Reminder, Alarm and Urgent.
/// </summary>
public enum AppNotificationScenario { Default, IncomingCall }

public enum AppNotificationImageCrop { Default, Circle }

public class AppNotificationBuilder
{
    readonly List<KeyValuePair<string, string>> arguments = new();
    readonly XElement binding = new("binding", new XAttribute("template", "ToastGeneric"));
    AppNotificationScenario scenario;

    public AppNotificationBuilder SetScenario(AppNotificationScenario value) { scenario = value; return this; }

    public AppNotificationBuilder AddArgument(string key, string value) { arguments.Add(new(key, value)); return this; }

    public AppNotificationBuilder AddText(string text) { binding.Add(new XElement("text", text)); return this; }

    public AppNotificationBuilder SetAttributionText(string text)
    {
        binding.Add(new XElement("text", new XAttribute("placement", "attribution"), text));
        return this;
    }

    public AppNotificationBuilder SetAppLogoOverride(Uri imageUri, AppNotificationImageCrop crop)
    {
        binding.Add(new XElement("image", new XAttribute("placement", "appLogoOverride"), new XAttribute("src", imageUri),
            crop == AppNotificationImageCrop.Circle ? new XAttribute("hint-crop", "circle") : null));
        return this;
    }

    public AppNotification BuildNotification()
    {
        var toast = new XElement("toast",
            new XAttribute("launch", string.Join(";", arguments.Select(a => $"{Uri.EscapeDataString(a.Key)}={Uri.EscapeDataString(a.Value)}"))),
            new XElement("visual", binding));
        if (scenario != AppNotificationScenario.Default)
            toast.Add(new XAttribute("scenario", char.ToLowerInvariant(scenario.ToString()[0]) + scenario.ToString()[1..]));
        return new AppNotification(toast.ToString(SaveOptions.DisableFormatting));
    }
}
