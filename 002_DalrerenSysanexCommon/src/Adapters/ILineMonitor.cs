/*
 * Callback pair handed each raw byte buffer sent or received.
 */
namespace Dalreren.Sysanex.Common.Adapters;

public interface ILineMonitor
{
    public void SentBuffer(byte[] buffer);
    public void ReceivedBuffer(byte[] buffer);
}
