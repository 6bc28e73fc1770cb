// Stand-in for the Windows API: Windows.Foundation async operations and typed events, their await/AsTask bridge,
// Windows.Storage.Streams buffers, Windows.Security.Cryptography.CryptographicBuffer and Windows.System.Profile.
using System.Runtime.CompilerServices;
using System.Text;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>
    /// Only GetResults is declared here. The Windows interface also has Completed and, through
    /// IAsyncInfo, Status, Cancel and Close.
    /// </summary>
    public interface IAsyncOperation<TResult>
    {
        TResult GetResults();
    }

    internal sealed class AsyncOperation<TResult>(Task<TResult> task) : IAsyncOperation<TResult>
    {
        public Task<TResult> Task { get; } = task;
        /// <summary>
        /// This blocks until the task ends, whereas Windows throws if GetResults is called before
        /// the operation completes.
        /// </summary>
        public TResult GetResults() => Task.GetAwaiter().GetResult();

        public static IAsyncOperation<TResult> Run(Func<TResult> work)
        {
            try { return new AsyncOperation<TResult>(global::System.Threading.Tasks.Task.FromResult(work())); }
            catch (Exception e) { return new AsyncOperation<TResult>(global::System.Threading.Tasks.Task.FromException<TResult>(e)); }
        }
    }

    /// <summary>Runs posted actions one after another off the caller's thread, as WinRT raises its events.</summary>
    internal sealed class EventQueue
    {
        Task tail = Task.CompletedTask;

        public void Post(Action action)
        {
            lock (this)
                tail = tail.ContinueWith(_ =>
                {
                    try { action(); }
                    catch (Exception e) { Console.Error.WriteLine("[windows] event handler failed: " + e); }
                }, TaskScheduler.Default);
        }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        /// <summary>
        /// Only operations built by this stub pass the cast. Any other IAsyncOperation throws
        /// InvalidCastException, unlike the Windows AsTask.
        /// </summary>
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source) => ((AsyncOperation<TResult>)source).Task;
        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source) => source.AsTask().GetAwaiter();
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) => new ArrayBuffer(source);
        public static byte[] ToArray(this IBuffer source) => ArrayBuffer.Bytes(source);
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    internal sealed class ArrayBuffer(byte[] data) : IBuffer
    {
        public byte[] Data { get; } = data;
        public uint Capacity => (uint)Data.Length;
        public uint Length { get; set; } = (uint)data.Length;

        public static byte[] Bytes(IBuffer buffer) => buffer is ArrayBuffer a
            ? a.Data.AsSpan(0, (int)a.Length).ToArray()
            : throw new ArgumentException("Not a buffer of this host", nameof(buffer));
    }

    public sealed class DataReader : IDisposable
    {
        readonly byte[] data;
        int position;

        DataReader(byte[] data) => this.data = data;

        public static DataReader FromBuffer(IBuffer buffer) => new(ArrayBuffer.Bytes(buffer));

        public void ReadBytes(byte[] value)
        {
            if (value.Length > data.Length - position) throw new InvalidOperationException("Not enough data in the buffer");
            Array.Copy(data, position, value, 0, value.Length);
            position += value.Length;
        }

        public void Dispose() { }
    }
}

namespace Windows.Security.Cryptography
{
    public static class CryptographicBuffer
    {
        public static void CopyToByteArray(IBuffer buffer, out byte[] value) => value = ArrayBuffer.Bytes(buffer);
    }
}

namespace Windows.System.Profile
{
    public enum SystemIdentificationSource { None, Tpm, Uefi, Registry }

    public sealed class SystemIdentificationInfo
    {
        internal SystemIdentificationInfo(IBuffer? id, SystemIdentificationSource source) { Id = id; Source = source; }
        public IBuffer? Id { get; }
        public SystemIdentificationSource Source { get; }
    }

    public static class SystemIdentification
    {
        /// <summary>The host's stable machine id (the OS's machine-id file); Source None when the host has none.</summary>
        public static SystemIdentificationInfo GetSystemIdForPublisher()
        {
            // Windows reads this id from the TPM, UEFI or the registry. Here it is the host's
            // machine-id text, labeled Registry.
            foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                if (File.Exists(path) && File.ReadAllText(path).Trim() is { Length: > 0 } id)
                    return new(new ArrayBuffer(Encoding.ASCII.GetBytes(id)), SystemIdentificationSource.Registry);
            return new(null, SystemIdentificationSource.None);
        }
    }
}
