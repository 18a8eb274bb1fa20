/*
 * Stands in for one service of a mobile phone reached over Bluetooth (a device): the RFCOMM link to it.
 * The phone link's own tests hand it to the link as its connection; a Bluetooth stand-in's connection
 * (SimulatedPhone) is attached to it instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SyreVan.GridPhone.Framework;

namespace BluetoothPhone
{
    /// <summary>
    /// An in-memory Bluetooth link to a phone: what the PC writes is handed to the phone at once,
    /// and what the phone sends waits to be read, as on an RFCOMM stream; or, once a connection is
    /// attached, what the phone sends goes out on it.
    /// </summary>
    public abstract class FakePhoneLink : IBluetoothConnection, IBluetoothStream
    {
        private readonly Queue<byte> _toPc = new Queue<byte>();
        private Stream _attached;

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

        /// <summary>A connection to this service: what the phone sends from now on goes out on it; what was waiting is dropped.</summary>
        public void Attach(Stream connection)
        {
            lock (_toPc)
            {
                _toPc.Clear();
                _attached = connection;
            }
        }

        protected void Send(byte[] data)
        {
            lock (_toPc)
            {
                if (_attached != null)
                {
                    try
                    {
                        _attached.Write(data);
                    }
                    catch (Exception e) when (e is IOException or ObjectDisposedException)
                    {
                        _attached = null; // the PC has gone
                    }
                    return;
                }
                foreach (var b in data)
                    _toPc.Enqueue(b);
            }
        }

        protected abstract void Received(byte[] data);
    }
}
