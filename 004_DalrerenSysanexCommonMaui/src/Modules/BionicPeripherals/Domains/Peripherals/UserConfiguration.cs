/*
 * Immutable record of the user-chosen display name, side and auto-connect flag. Each Update method
 * returns a copy with one field changed, so calls can chain, as the peripheral does when it
 * changes two fields at once.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public sealed record UserConfiguration
{
    public string? DisplayName { get; init; }
    /// <summary>
    /// Side defaults to Unknown and AutoConnect to false when the record is built with new.
    /// </summary>
    public PeripheralSide Side { get; init; } = PeripheralSide.Unknown;
    public bool AutoConnect { get; init; }

    public static UserConfiguration Create(string? displayName, PeripheralSide orientation, bool autoConnect)
    {
        return new UserConfiguration
        {
            DisplayName = displayName,
            Side = orientation,
            AutoConnect = autoConnect
        };
    }

    public UserConfiguration UpdateDisplayName(string? displayName) => this with { DisplayName = displayName };
    public UserConfiguration UpdateOrientation(PeripheralSide side) => this with { Side = side };
    public UserConfiguration UpdateAutoConnect(bool autoConnect) => this with { AutoConnect = autoConnect };
}
