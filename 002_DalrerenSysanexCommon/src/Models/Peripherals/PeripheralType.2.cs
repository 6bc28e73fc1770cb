/*
 * Peripheral models with Unknown as the zero default. All values are implicit, so reordering
 * changes their numbers.
 */
namespace Dalreren.Sysanex.Common.Models.Peripherals;

public enum PeripheralType
{
    Unknown,
    Proprio,
    Rheo3,
    RheoXC,
    RheoWP,
    Navii,
    PowerKnee,
    Proprioceptive, PowerHub,
    Wearable, RotaryKnee, Linear, PowerAnkle, WalkActive
}
