/*
 * BinaryReader helpers that decode metafile values such as colours, 16-bit point arrays,
 * rectangles and transforms. The Truncated readers have two modes, chosen by
 * DrawingStateManager.ByteOptimisations. When that map is null, the stream is read in its
 * shortened form: 32-bit fields take 16 bits or one byte, and some values take variable-length
 * bytes holding 7 value bits each. When the map is set, the full-width form is read instead, and
 * each byte's shortened replacement is recorded by stream offset, with null for a byte the
 * shortened form leaves out. Every entry goes in through Dictionary.Add, so recording one offset
 * twice throws.
 */
using System;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records
{
    internal static class ReaderExtensions
    {
        /// <summary>
        /// Reads four bytes and uses the first three as the colour channels; the fourth is read
        /// only to advance the stream.
        /// </summary>
        public static Color ReadColor(this BinaryReader reader)
        {
            var buffer = new byte[4];
            reader.Read(buffer, 0, 4);
            return Color.FromRgb(buffer[0], buffer[1], buffer[2]);
        }

        /// <summary>
        /// Each point takes four bytes, x then y as 16-bit values in native byte order, so count
        /// points consume 4 * count bytes.
        /// </summary>
        public static Point[] ReadPoints16(this BinaryReader reader, int count)
        {
            // Returning early also avoids taking the address of buffer[0] on an empty array, which
            // would throw.
            if (count == 0)
                return Array.Empty<Point>();

            var buffer = new byte[4 * count];
            reader.Read(buffer, 0, buffer.Length);

            var result = new Point[count];
            unsafe
            {
                fixed (byte* startOfBuffer = &buffer[0])
                {
                    for (int i = 0; i < count; i++)
                    {
                        result[i] = new Point(
                            *(short*)(&startOfBuffer[4 * i]),
                            *(short*)(&startOfBuffer[4 * i + 2]));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The field order is bottom, right, top, left, and the size is not made absolute; for
        /// example, bottom 50, right 40, top 10, left 0 gives Rect(0, 10, 40, 40).
        /// </summary>
        public static Rect ReadRect16(this BinaryReader reader)
        {
            var bottom = reader.ReadInt16();
            var right = reader.ReadInt16();
            var top = reader.ReadInt16();
            var left = reader.ReadInt16();
            return new Rect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Unlike ReadRect16, the order here is left, top, right, bottom, and the size is made
        /// absolute while the origin stays at left and top; left 100 with right 20 gives x 100 and
        /// width 80.
        /// </summary>
        public static Rect ReadRect32(this BinaryReader reader)
        {
            int left = reader.ReadInt32();
            int top = reader.ReadInt32();
            int right = reader.ReadInt32();
            int bottom = reader.ReadInt32();
            return new Rect(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
        }

        /// <summary>
        /// Six floats in the order M11, M12, M21, M22, Dx, Dy.
        /// </summary>
        public static PlatformTransform ReadTransform(this BinaryReader reader)
        {
            var M11 = reader.ReadSingle();
            var M12 = reader.ReadSingle();
            var M21 = reader.ReadSingle();
            var M22 = reader.ReadSingle();
            var Dx = reader.ReadSingle();
            var Dy = reader.ReadSingle();
            return PlatformFactory.CreateMatrixTransform(M11, M12, M21, M22, Dx, Dy);
        }

        /// <summary>
        /// Records value little-endian, lowest byte at offset; the upper bits of each shifted value
        /// are dropped by the byte cast.
        /// </summary>
        public static void Write(this System.Collections.Generic.Dictionary<long, byte?> byteOptimisations, long offset, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                byteOptimisations.Add(offset + i, (byte)(value >> (i * 8)));
            }
        }
        public static void Write(this System.Collections.Generic.Dictionary<long, byte?> byteOptimisations, long offset, int value)
        {
            
            for (int i = 0; i < 4; i++)
            {
                byteOptimisations.Add(offset + i, (byte)(value >> (i * 8)));
            }
        }
        /// <summary>
        /// The four edges, cast to int, fill consecutive 4-byte slots in the order Left, Top,
        /// Right, Bottom.
        /// </summary>
        public static void Write(this System.Collections.Generic.Dictionary<long, byte?> byteOptimisations, long offset, Rect value)
        {
            Write(byteOptimisations, offset + (0 * 4), (int)value.Left);
            Write(byteOptimisations, offset + (1 * 4), (int)value.Top);
            Write(byteOptimisations, offset + (2 * 4), (int)value.Right);
            Write(byteOptimisations, offset + (3 * 4), (int)value.Bottom);
        }
        /// <summary>
        /// In the shortened form, a 16-bit byte length precedes the variable-length coordinates. In
        /// the full form, a 32-bit point count precedes 4-byte points, and each coordinate's
        /// shortened bytes are recorded as it is read. The count field's two upper bytes are marked
        /// null by ReadUInt32TruncatedTo16, and its two lower bytes get the new byte length at the
        /// end.
        /// </summary>
        public static Point[] ReadPoints16Truncated(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var position = reader.BaseStream.Position;

            int numPoints = reader.ReadUInt32TruncatedTo16(drawingStateManager);

            if (drawingStateManager.ByteOptimisations != null)
            {
                // In the full form the count is in points, so it becomes a byte length; it is then
                // decremented once for every coordinate that shrinks to one byte.
                numPoints = numPoints * 4;
            }

            // Each point may read up to four bytes beyond the last position that starts it,
            // so the buffer carries zeroed padding after the data read from the stream.
            int dataLength = numPoints;
            byte[] buffer = new byte[dataLength + 4];
            reader.Read(buffer, 0, dataLength);

            var result = new System.Collections.Generic.List<Point>(dataLength * 4);
            unsafe
            {
                fixed (byte* startOfBuffer = &buffer[0])
                {
                    var i = 0;
                    while (i < dataLength)
                    {
                        // C# evaluates arguments left to right, so x is read before y, and each
                        // call advances i past its coordinate.
                        result.Add(new Point(ReadInt16Truncated(startOfBuffer, ref i, ref numPoints, drawingStateManager, position),
                                ReadInt16Truncated(startOfBuffer, ref i, ref numPoints, drawingStateManager, position)));

                    }
                }
            }

            if (drawingStateManager.ByteOptimisations != null)
            {
                // These are the count's own two lower bytes; for example, (5, 300) and (7, -2)
                // take 8 full bytes but 6 shortened ones, so 6 is written.
                drawingStateManager.ByteOptimisations.Add(position, (byte)numPoints);
                drawingStateManager.ByteOptimisations.Add(position + 1, (byte)(numPoints >> 8));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Reads one coordinate at ptr[i] and leaves i on the next one. In the shortened form, a
        /// byte with its top bit clear is a value from 0 to 127. Otherwise its low 7 bits join the
        /// next byte shifted left by 7, and that byte's top bit sign-extends the result. For
        /// example, 0xAC 0x02 decodes to 0x2C | 0x100 = 300.
        /// </summary>
        unsafe static private short ReadInt16Truncated(byte* ptr, ref int i, ref int count, DrawingStateManager drawingStateManager, long position)
        {
            short val;
            if (drawingStateManager.ByteOptimisations == null)
            {
                val = ptr[i];

                if ((val & 0x80) != 0)
                {
                    val &= 0x7f;
                    var next = ptr[++i];
                    if ((next & 0x80) != 0)
                        val |= unchecked((short)0xC000);
                    val |= (short)(next << 7);
                }
            }
            else
            {
                val = *(short*)(&ptr[i++]);

                // Only 0 to 127 fits in one byte; negatives such as -1 take the two-byte path. The
                // high byte's offset, position + 4 for the count field plus the coordinate's
                // offset plus 1, is marked null.
                if (val >= 0 && val < 128)
                {
                    drawingStateManager.ByteOptimisations.Add(position + i + 4, null);
                    count--;
                }
                else
                {
                    // Because i has already advanced once, firstAddress is the coordinate's low
                    // byte in the stream; for 300 this records 0xAC there and 0x02 in the high
                    // byte.
                    var firstAddress = position + i + 3;
                    var secondAddress = firstAddress + 1;
                    drawingStateManager.ByteOptimisations.Add(firstAddress, (byte)(0x80 | (val & 0xff)));
                    drawingStateManager.ByteOptimisations.Add(secondAddress, (byte)(val >> 7));
                }
            }

            ++i;
            return val;
        }

        /// <summary>
        /// In the shortened form a colour is three bytes; the full form's fourth byte is read and
        /// marked null only when the map is set.
        /// </summary>
        public static Color ReadColorTruncated(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var buffer = new byte[3];
            reader.Read(buffer, 0, 3);

            reader.ReadIgnoredBytes(drawingStateManager, 1);

            return Color.FromRgb(buffer[0], buffer[1], buffer[2]);
        }

        public static Rect ReadRect32TruncatedTo16(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            // The order is left, top, right, bottom, with absolute width and height as in
            // ReadRect32.
            short left = reader.ReadInt32TruncatedTo16(drawingStateManager);
            short top = reader.ReadInt32TruncatedTo16(drawingStateManager);
            short right = reader.ReadInt32TruncatedTo16(drawingStateManager);
            short bottom = reader.ReadInt32TruncatedTo16(drawingStateManager);
            return new Rect(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
        }

        public static Point ReadPoint32TruncatedTo16(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            // Arguments are evaluated left to right, so x is read before y.
            return new Point(
                reader.ReadInt32TruncatedTo16(drawingStateManager),
                reader.ReadInt32TruncatedTo16(drawingStateManager));
        }

        /// <summary>
        /// In the full form the value is cast to short, keeping its low 16 bits (70000 becomes
        /// 4464); those two bytes are recorded, and the upper two are marked null.
        /// </summary>
        public static short ReadInt32TruncatedTo16(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            if (drawingStateManager.ByteOptimisations == null)
            {
                return reader.ReadInt16();
            }

            var position = reader.BaseStream.Position;
            short result = (short)reader.ReadInt32();
            drawingStateManager.ByteOptimisations.Add(position, (byte)result);
            drawingStateManager.ByteOptimisations.Add(position + 1, (byte)(result >> 8));
            drawingStateManager.ByteOptimisations.Add(position + 2, null);
            drawingStateManager.ByteOptimisations.Add(position + 3, null);
            return result;
        }

        /// <summary>
        /// In the full form, the result's two bytes are recorded at the start of the field and the
        /// two after them are marked null.
        /// </summary>
        public static UInt16 ReadUInt32TruncatedToIndex(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var position = reader.BaseStream.Position;
            UInt16 result = reader.ReadUInt16();
            if (drawingStateManager.ByteOptimisations != null)
            {
                result |= reader.ReadUInt16();

                drawingStateManager.ByteOptimisations.Add(position, (byte)result);
                drawingStateManager.ByteOptimisations.Add(position + 1, (byte)(result >> 8));
                drawingStateManager.ByteOptimisations.Add(position + 2, null);
                drawingStateManager.ByteOptimisations.Add(position + 3, null);
            }
            return result;
        }

        /// <summary>
        /// The first two bytes are kept as they stand and get no map entry; only the two upper
        /// bytes are read and marked null, and only in the full form.
        /// </summary>
        public static UInt16 ReadUInt32TruncatedTo16(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            UInt16 result = reader.ReadUInt16();
            reader.ReadIgnoredBytes(drawingStateManager, 2);
            return result;
        }

        /// <summary>
        /// Keeps the first byte and marks the remaining three null in the full form.
        /// </summary>
        public static byte ReadUInt32TruncatedToByte(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            byte result = reader.ReadByte();
            reader.ReadIgnoredBytes(drawingStateManager, 3);
            return result;
        }

        /// <summary>
        /// In the shortened form, each byte with its top bit set adds the next byte 7 bits higher,
        /// up to four bytes, and the fourth byte contributes a full 8 bits at bit 21. For example,
        /// 0xAC 0x02 gives 0x2C + (2 &lt;&lt; 7) = 300, and since bit 14 is clear, reading stops.
        /// </summary>
        public static UInt32 ReadUInt32Truncated(this BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            if (drawingStateManager.ByteOptimisations == null)
            {
                UInt32 result = reader.ReadByte();

                if ((result & 0x80) != 0)
                    result = (result & 0x7f) + ((UInt32)reader.ReadByte() << 7);
                if ((result & 0x4000) != 0)
                    result = (result & 0x3fff) + ((UInt32)reader.ReadByte() << 14);
                if ((result & 0x200000) != 0)
                    result = (result & 0x1fffff) + ((UInt32)reader.ReadByte() << 21);

                return result;
            }

            var initialPosition = reader.BaseStream.Position;
            var result1 = reader.ReadUInt32();

            // The first byte already equals the value, so it needs no entry; only the three after
            // it are dropped.
            if (result1 < 128)
            {
                drawingStateManager.ByteOptimisations.Add(0x01 + initialPosition, null);
                drawingStateManager.ByteOptimisations.Add(0x02 + initialPosition, null);
                drawingStateManager.ByteOptimisations.Add(0x03 + initialPosition, null);
            }
            else if (result1 < 0x4000)
            {
                // Two-byte form: 300 records 0xAC and 0x02, then null, null. The first byte's top
                // bit tells the shortened reader to continue.
                drawingStateManager.ByteOptimisations.Add(0x00 + initialPosition, (byte)(0x80 | (result1 & 0xff)));
                drawingStateManager.ByteOptimisations.Add(0x01 + initialPosition, (byte)(result1 >> 7));
                drawingStateManager.ByteOptimisations.Add(0x02 + initialPosition, null);
                drawingStateManager.ByteOptimisations.Add(0x03 + initialPosition, null);
            }
            else if (result1 < 0x200000)
            {
                drawingStateManager.ByteOptimisations.Add(0x00 + initialPosition, (byte)(0x80 | (result1 & 0xff)));
                drawingStateManager.ByteOptimisations.Add(0x01 + initialPosition, (byte)(0x80 | ((result1 >> 7) & 0xff)));
                drawingStateManager.ByteOptimisations.Add(0x02 + initialPosition, (byte)(result1 >> 14));
                drawingStateManager.ByteOptimisations.Add(0x03 + initialPosition, null);
            }
            else
            {
                drawingStateManager.ByteOptimisations.Add(0x00 + initialPosition, (byte)(0x80 | (result1 & 0xff)));
                drawingStateManager.ByteOptimisations.Add(0x01 + initialPosition, (byte)(0x80 | ((result1 >> 7) & 0xff)));
                drawingStateManager.ByteOptimisations.Add(0x02 + initialPosition, (byte)(0x80 | ((result1 >> 14) & 0xff)));
                drawingStateManager.ByteOptimisations.Add(0x03 + initialPosition, (byte)((result1 >> 21)));
            }

            return result1;
        }

        /// <summary>
        /// In the shortened form these bytes are absent, so nothing is read. With the map set, each
        /// byte's offset is recorded as null just before the byte is consumed.
        /// </summary>
        public static void ReadIgnoredBytes(this BinaryReader reader, DrawingStateManager drawingStateManager, int count)
        {
            if (drawingStateManager.ByteOptimisations != null)
            {
                for (int i = 0; i < count; i++)
                {
                    drawingStateManager.ByteOptimisations.Add(reader.BaseStream.Position, null);
                    reader.ReadByte();
                }
            }
        }
    }
}
