/*
 * Models an OBEX packet as an identifier plus an ordered list of child headers, and converts
 * between that form and bytes. Parse walks a raw buffer, reading the connect-only fixed fields
 * first when asked, then decodes each header by the top two bits of its identifier. WriteBytes
 * emits identifier, total size and each child in list order. Lookups return the first matching
 * header, so later duplicates are ignored. CombineBody lets subclasses merge body bytes from a
 * continuation packet into this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexPacket : ObexPacketBase, IEnumerable<ObexPacketBase>
    {
        private readonly List<ObexPacketBase> _headers = new();

        protected ObexPacket(byte code, byte[] data = null, bool isConnectionPacket = false) : base(code)
        {
            if (data != null)
                Parse(data, isConnectionPacket);
        }

        public override void WriteBytes(BigEndianBinaryWriter writer)
        {
            // The written length is Size, which counts this 3-byte identifier-and-length prefix
            // plus every child header.
            writer.Write(ID);
            writer.Write((ushort)Size);
            foreach (var h in _headers)
                h.WriteBytes(writer);
        }

        public void Add(ObexPacketBase item)
        {
            // Null items are skipped, so collection initializers may include headers that evaluate
            // to null.
            if(item != null)
                _headers.Add(item);
        }

        /// <summary>
        /// Example: a packet with child headers of 5 and 8 bytes reports 3 + 5 + 8 = 16.
        /// </summary>
        public override int Size => ObexProtocol.HeaderInfoSize + _headers.Sum(h => h.Size);

        IEnumerator IEnumerable.GetEnumerator() => _headers.GetEnumerator();

        public IEnumerator<ObexPacketBase> GetEnumerator() => _headers.GetEnumerator();

        /// <summary>
        /// Returns the data of the first plain ObexHeader with that ID, or an empty array when none
        /// matches.
        /// </summary>
        public byte[] GetHeader(ObexHeaderIdentifiers id) => 
            _headers.OfType<ObexHeader>().FirstOrDefault(h => h.ID == (byte)id)?.Data ?? Array.Empty<byte>();

        public ObexConnectionFields ConnectionHeader => _headers.OfType<ObexConnectionFields>().FirstOrDefault();
        /// <summary>
        /// Gives 0 when the packet carries no connection-ID header.
        /// </summary>
        public int ConnectionId => _headers.OfType<ObexConnectionHeader>().FirstOrDefault()?.ConnectionId ?? 0;
        
        public string GetBody() => Encoding.UTF8.GetString(GetHeader(ObexHeaderIdentifiers.Body));
        
        /// <summary>
        /// Replaces this packet's body with the existing body followed by the other packet's body;
        /// the new header goes to the end of the list. Example: existing "ab" plus incoming "cd"
        /// gives one body header "abcd".
        /// </summary>
        protected void CombineBody(ObexPacket packet)
        {
            var bodyHeader = _headers.OfType<ObexHeader>().FirstOrDefault(h => h.ID == (byte)ObexHeaderIdentifiers.Body);
            if (bodyHeader != null)
                _headers.Remove(bodyHeader);

            var body = (bodyHeader?.Data ?? Array.Empty<byte>()).Concat(packet.GetHeader(ObexHeaderIdentifiers.Body));
            _headers.Add(new ObexHeader(ObexHeaderIdentifiers.Body, body.ToArray()));
        }

        protected void Parse(byte[] data, bool includeConnectionHeader = false)
        {
            var reader = new BigEndianBinaryReader(data ?? System.Array.Empty<byte>());
            // The fixed connect fields (version, flags, maximum packet length) are read only when
            // requested and at least FixedSize bytes exist.
            if (includeConnectionHeader && reader.BaseStream.Length >= ObexConnectionFields.FixedSize)
                Add(new ObexConnectionFields(reader.ReadByte(), reader.ReadByte(), reader.ReadUInt16()));
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                try
                {
                    var headerId = (ObexHeaderIdentifiers)reader.ReadByte();
                    // Top bits 3 mean a 4-byte value and 2 a single byte; otherwise a 2-byte
                    // length follows that also counts the identifier and itself, hence the minus
                    // 3. Example: a length field of 0x000A leaves 7 data bytes.
                    var length = ((byte)headerId >> 6) switch { 3 => 4, 2 => 1, _ => reader.ReadUInt16() - 3 }; // 4-byte, 1-byte or length-prefixed
                    switch (headerId)
                    {
                        case ObexHeaderIdentifiers.EndBody:
                            // End-of-body is stored under the Body ID so GetHeader(Body) and
                            // CombineBody also find the final chunk.
                            headerId = ObexHeaderIdentifiers.Body;
                            Add(new ObexHeader(headerId, length > 0 ? reader.ReadBytes(length) : Array.Empty<byte>()));
                            break;
                        case ObexHeaderIdentifiers.Connection:
                            // The connection ID is kept as its own header type so ConnectionId can
                            // find it.
                            Add(new ObexConnectionHeader(reader.ReadInt32()));
                            break;
                        default:
                            Add(new ObexHeader(headerId, length > 0 ? reader.ReadBytes(length) : Array.Empty<byte>()));
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any read failure, such as truncated data, stops the loop and keeps the
                    // headers decoded so far.
                    Logger.Instance.Error($"Failed to parse ObexMessage - {e}");
                    break;
                }
            }
            
            // Reports when the loop stopped before consuming the whole buffer.
            if(reader.BaseStream.Position != reader.BaseStream.Length)
                Logger.Instance.Error($"Failed to parse ObexMessage, read {reader.BaseStream.Position} of {reader.BaseStream.Length} bytes");
        }
    }
}
