using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace Dalreren.Sysanex.Common.Models.Presets;

/// <summary>
/// User settings preset. Deleted marks a deletion in place instead of removing the row, and
/// PendingSync marks local changes that have not yet been synced.
/// </summary>
public class Preset
{
    /// <summary>
    /// Local identifier of this preset
    /// </summary>

    [DebuggerDisplay("Name={Name}, IsActive={IsActive}, PendingSync={PendingSync}, IsPinned={IsPinned}, PinnedOrder={PinnedOrder}")]
    public Guid Id { get; set; }

    /// <summary>
    /// Display name of the preset
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// User identifier of the preset owner
    /// </summary>
    public string UserId { get; set; }

    /// <summary>
    /// Whether there are changes to the preset that have not been synced
    /// </summary>
    public bool PendingSync { get; set; }

    /// <summary>
    /// Source of the preset icon
    /// </summary>
    public string IconSource { get; set; }

    /// <summary>
    /// Creation time (UTC)
    /// </summary>
    public DateTime Created { get; set; }

    /// <summary>
    /// Modification time (UTC)
    /// </summary>
    public DateTime Modified { get; set; }

    /// <summary>
    /// Whether the preset has been deleted
    /// </summary>
    public bool Deleted { get; set; }

    /// <summary>
    /// Peripheral type of the preset
    /// </summary>
    public PresetPeripheralType PeripheralType { get; set; }

    /// <summary>
    /// Preset type of the preset (user or server)
    /// </summary>
    public PresetType PresetType { get; set; }
    public bool IsActive { get;  set; }
    public bool IsPinned { get;  set; }
    /// <summary>
    /// Only meaningful when IsPinned is set; null otherwise.
    /// </summary>
    public int? PinnedOrder { get;  set; }
    public ICollection<PresetValue> PresetValues { get; set; }
    public ChangeOrigin ChangeOrigin { get; set; }
}

public class PresetSettingOperation
{
    public string VariableId { get; set; }
    /// <summary>
    /// The offset and scale are both optional, with null meaning not given.
    /// </summary>
    public double? Offset { get; set; }
    public double? Scale { get; set; }
    public PresetSettingOperationType OperationType { get; set; }
}
