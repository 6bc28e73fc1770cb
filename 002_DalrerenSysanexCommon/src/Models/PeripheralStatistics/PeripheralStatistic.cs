/*
 * Request and response models for fetching statistics about a set of peripherals. The response
 * holds a modification time and a list of sections. Each section is serialized polymorphically, as
 * defined in the section models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models.PeripheralStatistics
{
    public class PeripheralStatistic
    {
        public PeripheralStatisticRequest Request { get; set; }
        public PeripheralStatisticResponse Response { get; set; }
    }

    internal class PeripheralStatisticConfigurations
    {
        public int RefreshIntervalDays { get; set; }
    }

    public class PeripheralStatisticRequest
    {
        public string[] PeripheralIds { get; set; }

        /// <summary>
        /// Excluded from JSON, so it never arrives from a serialized request body and has to be
        /// assigned in code.
        /// </summary>
        [JsonIgnore]
        public string UserId { get; set; }
        public string Language { get; set; }
        public bool IsTablet { get; set; }
    }

    public class PeripheralStatisticResponse
    {
        public DateTime Modified { get; set; }
        /// <summary>
        /// The declared element type is the base section, so the derived type discriminators are
        /// written when this list is serialized.
        /// </summary>
        public List<StatisticSection> Sections { get; set; }
    }
}
