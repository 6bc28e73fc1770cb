/*
 * A data holder for one preset. It records the owner, peripheral and preset type, the active and
 * pinned state with an optional pin order, sync and deletion flags, timestamps, where the change
 * came from, and its collection of preset values. It has no behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace Dalreren.Sysanex.Common.Models.Presets
{
    public class Preset
    {
        [DebuggerDisplay("Name={Name}, IsActive={IsActive}, PendingSync={PendingSync}, IsPinned={IsPinned}, PinnedOrder={PinnedOrder}")]
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string UserId { get; set; }

        public bool PendingSync { get; set; }

        public string IconSource { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }

        public bool Deleted { get; set; }

        public PresetPeripheralType PeripheralType { get; set; }

        public PresetType PresetType { get; set; }

        public bool IsActive { get; set; }

        public bool IsPinned { get; set; }

        /// <summary>
        /// This may be null. Nothing in this class keeps it in step with IsPinned.
        /// </summary>
        public int? PinnedOrder { get; set; }

        public ICollection<PresetValue> PresetValues { get; set; }

        public ChangeOrigin ChangeOrigin { get; set; }
    }
}
