/*
 * Reassembles whole OBEX packets from a stream that may deliver them in pieces. A packet is read
 * in two stages across calls: first the fixed-size header, which gives the total packet length,
 * then a body buffer of that length minus the header. The fields keep partial progress between
 * calls, so the non-blocking overload can be called repeatedly, and the timed overload simply
 * repeats it.
 */
using SyreVan.GridPhone.Framework;
using System;
using System.Threading;

namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexBuffer
    {
        /// <summary>
        /// Holds the packet's header; its first byte is returned as the packet id.
        /// </summary>
        private readonly byte[] _header = new byte[ObexProtocol.HeaderInfoSize];

        /// <summary>
        /// Bytes read so far, counting into the header while no body buffer exists and into the
        /// body once one does.
        /// </summary>
        private int _read;
        private int _size;
        private byte[] _buffer;

        /// <summary>
        /// Polls the single-attempt overload every 100 ms until a packet is complete, the timeout
        /// passes or the token is cancelled; a packet left half read keeps its progress for the
        /// next call.
        /// </summary>
        public bool ReadFullObexPacket(IBluetoothStream stream, out byte id, out byte[] data, TimeSpan timeout, CancellationToken? token = null)
        {
            var timeoutAt = TimerService.Now.Add(timeout);
            var cancellationToken = token ?? CancellationToken.None;
            while (!TimerService.IsTimedOut(timeoutAt) && !cancellationToken.IsCancellationRequested)
            {
                if (ReadFullObexPacket(stream, out id, out data))
                {
                    return true;
                }

                TimerService.Sleep(100);
            }

            id = 0;
            data = null;
            return false;
        }

        /// <summary>
        /// Reads only what the stream says is available and returns true once a whole packet is in
        /// hand. The header and body can both complete in one call.
        /// </summary>
        public bool ReadFullObexPacket(IBluetoothStream stream, out byte id, out byte[] data)
        {
            if (stream.DataAvailable)
            {
                if (_buffer == null && _read != ObexProtocol.HeaderInfoSize)
                {
                    if (ReadHeader(stream))
                    {
                        var packetSize = _header.ToPacketSize(1);
                        // A declared length shorter than the header is dropped and header reading
                        // starts over.
                        if (packetSize < _header.Length)
                        {
                            _read = 0;
                            id = 0;
                            data = null;
                            return false;
                        }

                        _size = packetSize - ObexProtocol.HeaderInfoSize;
                        _buffer = new byte[_size];
                        _read = 0;
                    }
                }

                // An empty body, when the declared length equals the header size, completes
                // without reading the stream. Otherwise the read adds to _read and the packet
                // completes only when _size bytes are in; handing the buffer out and nulling the
                // field starts a new packet.
                if (_buffer != null && (_buffer.Length == 0 || (_read += stream.Read(_buffer, _read, _size - _read)) == _size))
                {
                    id = _header[0];
                    data = _buffer;
                    _buffer = null;
                    _read = 0;

                    return true;
                }
            }

            id = 0;
            data = null;
            return false;
        }

        private bool ReadHeader(IBluetoothStream stream) => (_read += stream.Read(_header, _read, ObexProtocol.HeaderInfoSize - _read)) == ObexProtocol.HeaderInfoSize;
    }
}
