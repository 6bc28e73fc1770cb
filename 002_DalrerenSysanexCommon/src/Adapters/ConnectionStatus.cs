/*
 * Connection lifecycle states; Unknown is zero, so default values read Unknown.
 */
namespace Dalreren.Sysanex.Common.Adapters;

public enum ConnectionStatus
{
    Unknown,
    Connecting,
    Connected,
    DisconnectedWithError,
    Disconnected
}
