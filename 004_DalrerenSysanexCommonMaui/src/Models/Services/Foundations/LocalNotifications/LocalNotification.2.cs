/*
 * Plain mutable data for a local notification: an integer id, three text fields and a route
 * string.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications
{
    public class LocalNotification
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string Description { get; set; }

        public string Route { get; set; }
    }
}
