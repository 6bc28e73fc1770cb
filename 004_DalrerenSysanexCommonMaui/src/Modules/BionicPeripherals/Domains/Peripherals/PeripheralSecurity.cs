/*
 * Immutable record holding an optional pin code, which the peripheral replaces whole through
 * Create.
 */
namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public sealed record PeripheralSecurity
{
    public string? PinCode { get; init; }

    public static PeripheralSecurity Create(string? pinCode)
    {
        return new PeripheralSecurity
        {
            PinCode = pinCode
        };
    }
}
