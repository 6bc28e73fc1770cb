/*
 * Which side a peripheral is on. Left is the zero default value.
 */
namespace Dalreren.Sysanex.Common.Models.Peripherals;

public enum PeripheralSide
{
    Left,
    Right
}
