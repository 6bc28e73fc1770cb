/*
 * Read-only socket settings for a TCP connection. Timeouts are in milliseconds but
 * LingerStateTimeSec is in seconds, so 5 there means 5000 ms.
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
