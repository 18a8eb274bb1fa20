/*
 * Reads big-endian integers from a byte array. The base BinaryReader first reads each value
 * little-endian, then the value's bytes are reversed and reinterpreted. Decimal and double reads
 * are not supported and throw.
 */
using System;
using System.IO;
using System.Linq;

namespace SyreVan.GridPhone.Utils
{
    /// <summary>
    /// Simple implementation of a BinaryReader to read data in the big endian ordering instead of little endian.
    /// </summary>
    public class BigEndianBinaryReader : BinaryReader
    {
        public BigEndianBinaryReader(byte[] data) : base(new MemoryStream(data)) { }

        /// <summary>
        /// For bytes 00 05 the base read gives 0x0500 on a little-endian host; its bytes 00 05,
        /// reversed to 05 00, convert back to 5. The stream position advances exactly as the base
        /// read does.
        /// </summary>
        public override short ReadInt16() { return BitConverter.ToInt16(BitConverter.GetBytes(base.ReadInt16()).Reverse().ToArray(), 0); }
        public override ushort ReadUInt16() { return BitConverter.ToUInt16(BitConverter.GetBytes(base.ReadUInt16()).Reverse().ToArray(), 0); }

        public override int ReadInt32() { return BitConverter.ToInt32(BitConverter.GetBytes(base.ReadInt32()).Reverse().ToArray(), 0); }
        public override uint ReadUInt32() { return BitConverter.ToUInt32(BitConverter.GetBytes(base.ReadUInt32()).Reverse().ToArray(), 0); }

        public override long ReadInt64() { return BitConverter.ToInt64(BitConverter.GetBytes(base.ReadInt64()).Reverse().ToArray(), 0); }
        public override ulong ReadUInt64() { return BitConverter.ToUInt64(BitConverter.GetBytes(base.ReadUInt64()).Reverse().ToArray(), 0); }

        public override decimal ReadDecimal() { throw new NotImplementedException(nameof(BigEndianBinaryWriter) + ".Write(decimal)"); }
        public override double ReadDouble() { throw new NotImplementedException(nameof(BigEndianBinaryWriter) + ".Write(decimal)"); }
    }
}
