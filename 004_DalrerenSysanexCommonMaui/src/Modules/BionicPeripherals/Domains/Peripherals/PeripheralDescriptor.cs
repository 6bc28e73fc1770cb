/*
 * Immutable record of a peripheral's model id and type. PeripheralType defaults to Unknown and
 * ModelId to null when the record is built without Create.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public sealed record PeripheralDescriptor
{
    public string? ModelId { get; init; }
    public PeripheralType PeripheralType { get; init; } = PeripheralType.Unknown;

    public static PeripheralDescriptor Create(string? modelId, PeripheralType peripheralType)
    {
        return new PeripheralDescriptor
        {
            ModelId = modelId,
            PeripheralType = peripheralType
        };
    }
}
