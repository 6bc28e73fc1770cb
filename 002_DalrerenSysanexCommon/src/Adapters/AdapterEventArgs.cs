/*
 * Base event data for adapters: a connection status that starts as Disconnected, plus an optional
 * exception.
 */
using System;

namespace Dalreren.Sysanex.Common.Adapters
{
    public class AdapterEventArgs : EventArgs
    {
        public ConnectionStatus ConnectionStatus { get; set; } = ConnectionStatus.Disconnected;

        public Exception? Exception { get; set; }
    }
}
