/*
 * Lightweight view of a peripheral, built from a full Peripheral. It turns the peripheral's
 * free-text Type and Model strings into a PeripheralType value.
 */
using Dalreren.Sysanex.Common.Constants;

using System;
using System.Diagnostics;

namespace Dalreren.Sysanex.Common.Models.Peripherals;

[DebuggerDisplay("Name = {Name}, IsConnceted = {IsConnected}, Firmware = {FirmwareRevision}")]
public class BionicPeripheral
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public PeripheralType Type { get; set; }
    public PeripheralSide Side { get; set; }
    public bool IsConnected { get; set; }
    public int BatteryPercentage { get; set; }
    public bool AutoConnect { get; set; }
    public string FirmwareRevision { get; set; }

    /// <summary>
    /// Only Id, Name, Type and IsConnected are filled in; the other properties keep their defaults.
    /// Name falls back to Id when DisplayName is null. IsConnected calls into the peripheral's
    /// Adapter, so the peripheral must have one.
    /// </summary>
    public static BionicPeripheral FromPeripheral(Peripheral peripheral)
    {
        // Type is matched ignoring case, so the title-cased Type that Peripheral derives from a
        // device name still matches here; for example "Power" gives PowerKnee.
        PeripheralType MapToPeripheralType(Peripheral c) => c.Type switch
        {
            string type when type.Equals("RHEO", StringComparison.OrdinalIgnoreCase) => MapToRheo3PeripheralType(c),
            string type when type.Equals("PROPRIO", StringComparison.OrdinalIgnoreCase) => PeripheralType.Proprio,
            string type when type.Equals("POWER", StringComparison.OrdinalIgnoreCase) => PeripheralType.PowerKnee,
            _ => PeripheralType.Unknown
        };

        // Reached only for RHEO types. Model "xc" gives RheoXC, and any model other than the three
        // listed gives Rheo3.
        PeripheralType MapToRheo3PeripheralType(Peripheral d) => d.Model switch
        {
            string modelType when modelType.Equals("XC", StringComparison.OrdinalIgnoreCase) => PeripheralType.RheoXC,
            string modelType when modelType.Equals("WP", StringComparison.OrdinalIgnoreCase) => PeripheralType.RheoWP,
            string modelType when modelType.Equals("RKA01", StringComparison.OrdinalIgnoreCase) => PeripheralType.Navii,
            _ => PeripheralType.Rheo3
        };

        return new BionicPeripheral()
        {
            Id = peripheral.Id,
            Name = peripheral.DisplayName ?? peripheral.Id,
            Type = MapToPeripheralType(peripheral),
            IsConnected = peripheral.IsConnected()
        };
    }
}
