using System;
using System.Text.Json.Serialization;

using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models.DeviceSettingSnapshots
{
    /// <summary>
    /// Represents a snapshot of a device setting at a particular point in time
    /// </summary>
    public class DeviceSettingSnapshot
    {
        /// <summary>
        /// unique identifier of the snapshot
        /// </summary>
        public Guid Id { get; private set; } = Guid.CreateVersion7();

        /// <summary>
        /// store the record creation date
        /// </summary>
        public DateTime Created { get; private set; } = DateTime.UtcNow;

        /// <summary>
        /// store the numeric value
        /// </summary>
        public double NumericValue { get; set; }

        /// <summary>
        /// The text name / description of the the setting snapshot
        /// </summary>
        public string SettingName { get; set; }

        /// <summary>
        /// Foreign Key to the associated peripheral
        /// </summary>
        public string PeripheralId { get; set; }
        /// <summary>
        /// Navigation property to the associated peripheral
        /// </summary>
        public Peripheral Peripheral { get; set; }
    }
}
