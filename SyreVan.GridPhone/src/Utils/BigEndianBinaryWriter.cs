/*
 * Writes big-endian integers into an in-memory buffer that ToBytes returns as a copy. Each Write
 * overload reverses the value's bytes with the matching static GetBytes and reinterprets them as a
 * number. The base writer then emits that number little-endian, which puts the original bytes on
 * the stream most significant first. The static GetBytes overloads can also be used on their own
 * to get big-endian bytes without a writer.
 */
using System;
using System.IO;
using System.Linq;

namespace SyreVan.GridPhone.Utils
{
    /// <summary>
    /// Simple implementation of a BinaryWriter to write data in the big endian ordering instead of little endian.
    /// </summary>
    public class BigEndianBinaryWriter : BinaryWriter
    {
        public BigEndianBinaryWriter() : base(new MemoryStream()) { }

        /// <summary>
        /// The cast holds because the constructor always supplies a MemoryStream; ToArray copies
        /// the whole buffer regardless of the current position.
        /// </summary>
        public byte[] ToBytes() => ((MemoryStream)BaseStream).ToArray();

        /// <summary>
        /// For 0x0102 on a little-endian host, GetBytes yields 01 02, ToInt16 reads that as 0x0201,
        /// and the base writer emits 01 02. Only the multi-byte integer overloads are overridden;
        /// bytes, strings and other base overloads are written unchanged.
        /// </summary>
        public override void Write(short value) { base.Write(BitConverter.ToInt16(GetBytes(value), 0)); }
        public override void Write(ushort value) { base.Write(BitConverter.ToUInt16(GetBytes(value), 0)); }
        public override void Write(int value) { base.Write(BitConverter.ToInt32(GetBytes(value), 0)); }
        public override void Write(uint value) { base.Write(BitConverter.ToUInt32(GetBytes(value), 0)); }
        public override void Write(long value) { base.Write(BitConverter.ToInt64(GetBytes(value), 0)); }
        public override void Write(ulong value) { base.Write(BitConverter.ToUInt64(GetBytes(value), 0)); }
        public override void Write(decimal value) { throw new NotImplementedException(nameof(BigEndianBinaryWriter) + ".Write(decimal)"); }
        public override void Write(double value) { throw new NotImplementedException(nameof(BigEndianBinaryWriter) + ".Write(double)"); }

        public static byte[] GetBytes(short value) { return BitConverter.GetBytes(value).Reverse().ToArray(); }
        public static byte[] GetBytes(ushort value) { return BitConverter.GetBytes(value).Reverse().ToArray(); }
        public static byte[] GetBytes(int value) { return BitConverter.GetBytes(value).Reverse().ToArray(); }
        public static byte[] GetBytes(uint value) { return BitConverter.GetBytes(value).Reverse().ToArray(); }
        public static byte[] GetBytes(long value) { return BitConverter.GetBytes(value).Reverse().ToArray(); }
        public static byte[] GetBytes(ulong value) { return BitConverter.GetBytes(value).Reverse().ToArray(); }
    }
}
