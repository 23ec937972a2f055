// Stand-in for the Windows Runtime: local settings (kept in memory for the process) and the
// in-memory streams and buffers that the SDKs write images through.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.Foundation.Collections
{
    /// <summary>
    /// Returns null for a missing key, as the phone does.
    /// </summary>
    public class PropertySet : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }
}

namespace Windows.Storage
{
    public enum ApplicationDataCreateDisposition { Always = 0, Existing = 1 }

    public sealed class ApplicationDataCompositeValue : PropertySet
    {
    }

    public sealed class ApplicationDataContainer
    {
        private readonly Dictionary<string, ApplicationDataContainer> containers = new Dictionary<string, ApplicationDataContainer>();
        private readonly PropertySet values = new PropertySet();

        public PropertySet Values { get { return values; } }

        public IReadOnlyDictionary<string, ApplicationDataContainer> Containers { get { return containers; } }

        /// <summary>
        /// The disposition argument is ignored, so Existing creates a missing container just as
        /// Always does; in Windows, Existing does not create one.
        /// </summary>
        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            lock (containers)
            {
                ApplicationDataContainer container;
                if (!containers.TryGetValue(name, out container))
                {
                    container = new ApplicationDataContainer();
                    containers[name] = container;
                }
                return container;
            }
        }

        public void DeleteContainer(string name)
        {
            lock (containers)
            {
                containers.Remove(name);
            }
        }
    }

    public sealed class ApplicationData
    {
        private static readonly ApplicationData current = new ApplicationData();
        private readonly ApplicationDataContainer localSettings = new ApplicationDataContainer();

        public static ApplicationData Current { get { return current; } }

        public ApplicationDataContainer LocalSettings { get { return localSettings; } }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    internal sealed class ByteBuffer : IBuffer
    {
        public ByteBuffer(byte[] data) { Data = data; }
        public byte[] Data { get; private set; }
        public uint Length { get { return (uint)Data.Length; } }
    }

    public interface IRandomAccessStream : IDisposable
    {
        void Seek(ulong position);
        Stream AsStream();
    }

    public sealed class InMemoryRandomAccessStream : IRandomAccessStream
    {
        private readonly MemoryStream stream = new MemoryStream();

        public void Seek(ulong position) { stream.Position = (long)position; }

        public Stream AsStream() { return stream; }

        /// <summary>
        /// Dispose does nothing here, so the stream stays usable afterwards; the Windows class
        /// releases the stream on Dispose.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>
    /// Buffers written bytes until StoreAsync hands them to the stream.
    /// </summary>
    public sealed class DataWriter : IDisposable
    {
        private readonly IRandomAccessStream stream;
        private readonly MemoryStream pending = new MemoryStream();

        public DataWriter(IRandomAccessStream outputStream) { stream = outputStream; }

        public void WriteBytes(byte[] value) { pending.Write(value, 0, value.Length); }

        /// <summary>
        /// The bytes are copied before the call returns, and the operation comes back already
        /// completed, where Windows stores them asynchronously.
        /// </summary>
        public IAsyncOperation<uint> StoreAsync()
        {
            var count = (uint)pending.Length;
            pending.WriteTo(stream.AsStream());
            pending.SetLength(0);
            return Task.FromResult(count).AsAsyncOperation();
        }

        /// <summary>
        /// Disposing the writer leaves its stream open here; in Windows, disposing a DataWriter
        /// also closes the stream it is attached to.
        /// </summary>
        public void Dispose() { }
    }
}
