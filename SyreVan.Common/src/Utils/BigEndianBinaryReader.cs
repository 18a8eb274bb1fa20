/*
 * Wraps a byte array in a MemoryStream and reads its fixed-size numbers most significant byte
 * first, by taking the exact byte count from the stream and decoding it with BinaryPrimitives.
 * Members not overridden here, such as ReadByte and ReadString, keep BinaryReader's own behaviour.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace SyreVan.Utils
{
    /// <summary>Reads big-endian integers from a byte array.</summary>
    public class BigEndianBinaryReader : BinaryReader
    {
        public BigEndianBinaryReader(byte[] data) : base(new MemoryStream(data))
        {
        }

        /// <summary>The bytes not read yet.</summary>
        public long BytesRemaining => BaseStream.Length - BaseStream.Position;

        /// <summary>
        /// At the end of the data ReadBytes returns fewer bytes than asked for, and the
        /// BinaryPrimitives call then throws ArgumentOutOfRangeException. The bytes 01 02 read as
        /// 258.
        /// </summary>
        public override short ReadInt16() => BinaryPrimitives.ReadInt16BigEndian(ReadBytes(2));
        public override ushort ReadUInt16() => BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(2));
        public override int ReadInt32() => BinaryPrimitives.ReadInt32BigEndian(ReadBytes(4));
        public override uint ReadUInt32() => BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(4));
        public override long ReadInt64() => BinaryPrimitives.ReadInt64BigEndian(ReadBytes(8));
        public override ulong ReadUInt64() => BinaryPrimitives.ReadUInt64BigEndian(ReadBytes(8));
        public override float ReadSingle() => BinaryPrimitives.ReadSingleBigEndian(ReadBytes(4));
        public override double ReadDouble() => BinaryPrimitives.ReadDoubleBigEndian(ReadBytes(8));
    }
}
