/*
 * Data model for a notification with its name, description, read flag and type.
 */
using System;

namespace Dalreren.Sysanex.Common.Models.Notifications
{
    public class BionicNotification
    {
        /// <summary>
        /// The default Id is a version 7 GUID, so ids sort by creation time; both timestamps start
        /// as the same UTC construction time.
        /// </summary>
        public Guid Id { get; set; } = Guid.CreateVersion7();
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
        public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;
        
        public bool IsRead { get; set; }
        
        public BionicNotificationType Type { get; set; }
    }
}
