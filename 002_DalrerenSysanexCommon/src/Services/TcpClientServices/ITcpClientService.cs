/*
 * TCP connection abstraction: connect to an address and port, check connection and data state, and
 * get separate read and write streams.
 */
using System.IO;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Services.TcpClientServices;

public interface ITcpClientService
{
    Task ConnectAsync(string address, int port);

    void Disconnect();

    bool Connected { get; }

    bool DataAvailable { get; }

    Stream GetStreamForWrite();

    Stream GetStreamForRead();
}
