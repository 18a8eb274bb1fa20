using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.GridPhone.Framework;

namespace SyreVan.GridPhone.Tests
{
    /// <summary>
    /// An in-memory Bluetooth link to a phone: what the PC writes is handed to the phone at once,
    /// and what the phone sends waits to be read, as on an RFCOMM stream.
    /// </summary>
    public abstract class FakePhoneLink : IBluetoothConnection, IBluetoothStream
    {
        private readonly Queue<byte> _toPc = new Queue<byte>();

        public bool Connected { get; private set; } = true;

        public string ServiceName => GetType().Name;

        /// <summary>Most bytes one read hands back, to cut packets and lines as a radio link may.</summary>
        public int ReadChunk { get; set; } = int.MaxValue;

        public IAsyncResult BeginConnect() => Task.CompletedTask;

        public IBluetoothStream GetStream() => this;

        public bool DataAvailable
        {
            get { lock (_toPc) return _toPc.Count > 0; }
        }

        public int Read(byte[] buffer, int offset, int size)
        {
            lock (_toPc)
            {
                var count = Math.Min(Math.Min(size, _toPc.Count), ReadChunk);
                for (var i = 0; i < count; i++)
                    buffer[offset + i] = _toPc.Dequeue();
                return count;
            }
        }

        public void Write(byte[] buffer, int offset, int size)
        {
            var data = new byte[size];
            Array.Copy(buffer, offset, data, 0, size);
            lock (this)
                Received(data);
        }

        public void Write(byte[] data) => Write(data, 0, data.Length);

        public void Dispose() => Connected = false;

        protected void Send(byte[] data)
        {
            lock (_toPc)
            {
                foreach (var b in data)
                    _toPc.Enqueue(b);
            }
        }

        protected abstract void Received(byte[] data);
    }
}
