/*
 * Read-only socket settings: timeouts in milliseconds, buffer sizes, the Nagle switch, address
 * exclusivity, fragmentation, and linger with a timeout in seconds.
 */
namespace Dalreren.Sysanex.Common.Services.TcpClientServices;

public interface ITcpSocketOptions
{
    int ReceiveTimeoutMs { get; }

    int ReceiveBufferSize { get; }

    bool NoDelay { get; }

    bool ExclusiveAddressUse { get; }

    int SendBufferSize { get; }

    int SendTimeoutMs { get; }

    bool DontFragment { get; }

    bool LingerStateEnabled { get; }

    int LingerStateTimeSec { get; }
}
