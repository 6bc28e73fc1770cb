using System;
using System.ComponentModel.DataAnnotations;
#nullable enable
namespace Dalreren.Sysanex.Common.Models.Presets;

/// <summary>
/// Record type, so two instances with the same Id, Name and Value compare equal.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Name={Name}, Value={Value}")]
public record PresetValue 
{
    public Guid Id { get; set; }
    /// <summary>
    /// Name of the variable corresponding to this preset value
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Rounded value of the variable corresponding to this preset value
    /// </summary>
    public double Value { get; set; }

}
