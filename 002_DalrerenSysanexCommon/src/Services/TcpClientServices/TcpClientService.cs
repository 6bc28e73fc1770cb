/*
 * Applies socket options to the TcpClient's underlying socket when it is constructed, then exposes
 * the connection through ITcpClientService. The options come from Manager.Instance, and
 * DefaultTcpSocketOptions supplies one fixed set of them. Both stream accessors return the same
 * network stream, so reads and writes share one stream.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Services.TcpClientServices
{
    /// <summary>
    /// Fixed option values. A timeout of zero lets send and receive calls wait without limit, and
    /// both buffers are 64,000 bytes.
    /// </summary>
    public class DefaultTcpSocketOptions : ITcpSocketOptions
    {
        public int ReceiveTimeoutMs => 0;
        public int ReceiveBufferSize => 64*1000;
        public bool NoDelay => false;
        public bool ExclusiveAddressUse => false;
        public int SendBufferSize => 64*1000;
        public int SendTimeoutMs => 0;
        public bool DontFragment => true;
        public bool LingerStateEnabled => false;
        public int LingerStateTimeSec => 0;
    }

    public class TcpClientService : TcpClient, ITcpClientService
    {
        public TcpClientService()
        {
            var options = Manager.Instance.GetService<ITcpSocketOptions>();
            Client.NoDelay = options.NoDelay;
            Client.ExclusiveAddressUse = options.ExclusiveAddressUse;
            Client.ReceiveBufferSize = options.ReceiveBufferSize;
            Client.ReceiveTimeout = options.ReceiveTimeoutMs;
            Client.SendBufferSize = options.SendBufferSize;
            Client.SendTimeout = options.SendTimeoutMs;
            // Setting DontFragment can throw on sockets that do not support it. The exception is
            // swallowed so construction still finishes and the linger state below is still
            // applied.
            try
            {
                Client.DontFragment = options.DontFragment;
            }
            catch (NotSupportedException)
            {
            }
            catch
            {
            }

            Client.LingerState = new LingerOption(options.LingerStateEnabled, options.LingerStateTimeSec);
        }

        public Stream GetStreamForWrite()
        {
            return GetStream();
        }

        public Stream GetStreamForRead()
        {
            return GetStream();
        }

        /// <summary>
        /// Shutdown for both directions runs before Dispose, so the peer sees the connection closed
        /// before the socket handle is released.
        /// </summary>
        public void Disconnect()
        {
            Client.Shutdown(SocketShutdown.Both);
            Client.Dispose();
        }

        /// <summary>
        /// GetStream throws when the client is not connected, so this property needs an open
        /// connection.
        /// </summary>
        public bool DataAvailable => GetStream().DataAvailable;

        /// <summary>
        /// These explicit interface members forward to TcpClient's own ConnectAsync and Connected.
        /// </summary>
        Task ITcpClientService.ConnectAsync(string address, int port)
        {
            return ConnectAsync(address, port);
        }

        bool ITcpClientService.Connected => Connected;
    }
}
