/*
 * Callbacks that receive the raw byte buffers sent and received over a line.
 */
namespace Dalreren.Sysanex.Common.Adapters;

public interface ILineMonitor
{
    void SentBuffer(byte[] buffer);

    void ReceivedBuffer(byte[] buffer);
}
