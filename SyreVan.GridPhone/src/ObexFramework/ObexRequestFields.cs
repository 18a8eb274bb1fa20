/*
 * Fixed-layout fields that follow the opcode and length in two OBEX requests: the connect fields
 * (version, flags, maximum packet size) and the SetPath flags. Both store their first byte in ID.
 */
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexConnectionFields : ObexPacketBase
    {
        /// <summary>
        /// Version byte, flags byte and a two-byte maximum packet size, written in that order.
        /// </summary>
        public static int FixedSize = 4;

        public ObexConnectionFields(byte obexVersion, byte flags, ushort maxPacketSize) : base(obexVersion)
        {
            Flags = flags;
            MaxPacketSize = maxPacketSize;
        }

        public override int Size => FixedSize;

        public byte Flags { get; }

        public ushort MaxPacketSize { get; }

        public override void WriteBytes(BigEndianBinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write(Flags);
            writer.Write(MaxPacketSize);
        }
    }

    public class ObexSetFolderFields : ObexPacketBase
    {
        /// <summary>
        /// Writes the two bytes SetPath carries before its headers: ID, value 2, as the flags byte,
        /// then a zero constants byte.
        /// </summary>
        public ObexSetFolderFields() : base(2)
        {
        }

        public override int Size => 2;
        public override void WriteBytes(BigEndianBinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write((byte)0);
        }
    }
}
