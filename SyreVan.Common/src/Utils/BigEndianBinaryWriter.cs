/*
 * Collects numbers most significant byte first in a growing MemoryStream and hands the whole
 * buffer back through ToBytes. Each integer overload encodes into a fresh array with the static
 * GetBytes helpers and appends it through BinaryWriter's Write(byte[]). Write(float),
 * Write(double) and the other overloads not replaced here keep BinaryWriter's own byte order.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace SyreVan.Utils
{
    /// <summary>Writes big-endian integers into an in-memory buffer.</summary>
    public class BigEndianBinaryWriter : BinaryWriter
    {
        public BigEndianBinaryWriter() : base(new MemoryStream())
        {
        }

        /// <summary>
        /// MemoryStream.ToArray copies every byte written so far, whatever the stream's position.
        /// </summary>
        public byte[] ToBytes() => ((MemoryStream)BaseStream).ToArray();

        /// <summary>
        /// The byte[] overload is chosen here, not this method again, so Write((short)258) appends
        /// 01 02.
        /// </summary>
        public override void Write(short value) => Write(GetBytes(value));
        public override void Write(ushort value) => Write(GetBytes(value));
        public override void Write(int value) => Write(GetBytes(value));
        public override void Write(uint value) => Write(GetBytes(value));
        public override void Write(long value) => Write(GetBytes(value));
        public override void Write(ulong value) => Write(GetBytes(value));

        public static byte[] GetBytes(short value) { var b = new byte[2]; BinaryPrimitives.WriteInt16BigEndian(b, value); return b; }
        public static byte[] GetBytes(ushort value) { var b = new byte[2]; BinaryPrimitives.WriteUInt16BigEndian(b, value); return b; }
        public static byte[] GetBytes(int value) { var b = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, value); return b; }
        public static byte[] GetBytes(uint value) { var b = new byte[4]; BinaryPrimitives.WriteUInt32BigEndian(b, value); return b; }
        public static byte[] GetBytes(long value) { var b = new byte[8]; BinaryPrimitives.WriteInt64BigEndian(b, value); return b; }
        public static byte[] GetBytes(ulong value) { var b = new byte[8]; BinaryPrimitives.WriteUInt64BigEndian(b, value); return b; }
    }
}
