/*
 * Defines the library's exception types, all built on an abstract BaseException over
 * System.Exception. The bulk-transfer exceptions carry the received buffer along with the expected
 * CRC and size. The actual CRC and size are recomputed from that buffer on every read, so a
 * handler can compare the expected and actual pairs after a CRC or size mismatch. The other types
 * add a fixed or caller-supplied message, and BulkUploadException also keeps the upload event
 * arguments.
 */
using System;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Exceptions
{
    public abstract class BaseException : Exception
    {
        public BaseException(string message) : base(message) { }
        public BaseException(string message, Exception inner) : base(message, inner) { }
        public BaseException() { }
    }

    public class BulkException : BaseException
    {
        public byte[] Bulk { get; set; }
        /// <summary>
        /// The expected values and the two ids have internal setters, so only code in this assembly
        /// can fill them; elsewhere they read as 0 unless set.
        /// </summary>
        public ushort ExpectedCrc { get; internal set; }
        public uint ExpectedSize { get; internal set; }
        /// <summary>
        /// CRC16Utils.CRC16 runs over the whole Bulk array on every access and is not cached. A
        /// null Bulk gives 0, so a null buffer reads the same as a buffer whose CRC happens to be
        /// 0.
        /// </summary>
        public ushort ActualCrc
        {
            get
            {
                if (Bulk == null)
                    return 0;
                var buffer = Bulk;
                return Utils.CRC16Utils.CRC16(buffer);
            }
        }

        /// <summary>
        /// A null Bulk and an empty Bulk both report 0, so ActualSize alone can't tell them apart.
        /// </summary>
        public uint ActualSize
        {
            get
            {
                var buffer = Bulk;
                if (buffer == null)
                    return 0;
                return (uint)buffer.Length;
            }
        }

        public byte SendId { get; internal set; }
        public byte TransmitId { get; internal set; }

        public BulkException(string message) : base(message) { }
        public BulkException() { }
    }

    /// <summary>
    /// These two subclasses only fix the message; Bulk and the expected values are set on the
    /// instance after construction.
    /// </summary>
    public class BulkCrcException : BulkException
    {
        public BulkCrcException() : base("Bulk CRC mismatch") { }
    }

    public class BulkSizeException : BulkException
    {
        public BulkSizeException() : base("Bulk Size mismatch") { }
    }

    public class BulkUploadException : BaseException
    {
        /// <summary>
        /// The event arguments are stored unchanged and can't be replaced later, because the
        /// property has no setter.
        /// </summary>
        public BulkUploadException(string message, BulkUploadEventArgs buea) : base(message)
        {
            BulkUploadEventArgs = buea;
        }

        public BulkUploadEventArgs BulkUploadEventArgs { get; }
    }

    public class DbException : BaseException
    {
        public DbException() : base("Db exception")
        {
        }

        public DbException(string message) : base(message)
        {

        }
        public DbException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class NotConnectedException : BaseException
    {
        public NotConnectedException() : base($"Not connected")
        {

        }
    }

    public class ReportException : BaseException
    {
        public ReportException(string message) : base(message) { }
        public ReportException() { }
    }

    public class TcpException : BaseException
    {
        public TcpException(string message, Exception inner) : base(message, inner) { }
        public TcpException(string message) : base(message) { }
    }
}
