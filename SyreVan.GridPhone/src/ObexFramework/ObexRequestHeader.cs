/*
 * Three encodings of OBEX header items. ObexHeader writes an id, a two-byte length that counts
 * itself and the id, then the data. ObexConnectionHeader writes only the id and the connection
 * id's big-endian bytes with no length field. ObexAppParamsHeader is an application-parameter
 * tag-length-value entry with a one-byte length.
 */
using SyreVan.GridPhone.Utils;
using System.Text;

namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexHeader : ObexPacketBase
    {
        public ObexHeader(ObexHeaderIdentifiers id, byte[] data) : base((byte)id)
        {
            Data = data;
        }

        public byte[] Data { get; }

        /// <summary>
        /// One id byte plus two length bytes; for example 10 data bytes give a written length of
        /// 13.
        /// </summary>
        public override int Size => 3 + Data.Length;

        public override void WriteBytes(BigEndianBinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write((ushort)Size);
            writer.Write(Data);
        }
    }

    public class ObexConnectionHeader : ObexHeader
    {
        public ObexConnectionHeader(int connectionId) : base(ObexHeaderIdentifiers.Connection,
            BigEndianBinaryWriter.GetBytes(connectionId))
        {
            ConnectionId = connectionId;
        }

        public int ConnectionId { get; }

        /// <summary>
        /// No length field is written, so the size is the id byte plus the data.
        /// </summary>
        public override int Size => 1 + Data.Length;

        public override void WriteBytes(BigEndianBinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write(Data);
        }
    }

    public class ObexAppParamsHeader : ObexPacketBase
    {
        private readonly byte[] _data;

        public ObexAppParamsHeader(PhoneBookAccessProfile.PhonebookAppParamHeader id, byte[] data = null) : this((byte)id, data)
        {
        }

        public ObexAppParamsHeader(MessageAccessProfile.MessageAccessAppParamHeader id, byte[] data = null) : this((byte)id, data)
        {
        }

        public ObexAppParamsHeader(byte id, byte[] data = null) : base(id)
        {
            _data = data;
        }

        /// <summary>
        /// Tag byte, one length byte, then the value.
        /// </summary>
        public override int Size => 2 + _data.Length;

        public override void WriteBytes(BigEndianBinaryWriter writer)
        {
            writer.Write(ID);
            // The length is a single byte, so the value fits only if it is at most 255 bytes.
            writer.Write((byte)_data.Length);
            writer.Write(_data);
        }
    }
}
