/*
 * TCP client abstraction: async connect, disconnect, connection and data flags, and separate
 * streams for reading and writing.
 */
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
