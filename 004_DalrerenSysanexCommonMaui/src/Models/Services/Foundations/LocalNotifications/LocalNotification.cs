/*
 * Holds a notification's id and texts, where the three texts are required and Route defaults to an
 * empty string.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;

public class LocalNotification
{
    public int Id { get; set; }
    public required string Title { get; set; }
    public required string Subtitle { get; set; }
    public required string Description { get; set; }
    public string Route { get; set; } = string.Empty;
}
