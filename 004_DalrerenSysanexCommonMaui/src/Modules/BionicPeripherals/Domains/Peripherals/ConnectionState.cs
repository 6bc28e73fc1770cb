/*
 * Immutable record of the most recent connect and disconnect times. Each transition returns a copy
 * that replaces only one timestamp, so the other timestamp keeps its earlier value.
 */
namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public sealed record ConnectionState
{
    public DateTimeOffset? LastConnectedDateTime { get; init; }
    public DateTimeOffset? LastDisconnectedDateTime { get; init; }

    public static ConnectionState Create(DateTimeOffset? lastConnectedDateTime, DateTimeOffset? lastDisconnectedDateTime)
    {
        return new ConnectionState
        {
            LastConnectedDateTime = lastConnectedDateTime,
            LastDisconnectedDateTime = lastDisconnectedDateTime
        };
    }

    /// <summary>
    /// LastDisconnectedDateTime is left untouched here, so both timestamps can be non-null at the
    /// same time.
    /// </summary>
    public ConnectionState Connect(DateTimeOffset at) => this with { LastConnectedDateTime = at };
    public ConnectionState Disconnect(DateTimeOffset at) => this with { LastDisconnectedDateTime = at };
}
