/*
 * Draws a bitmap record by turning its DIB into an in-memory BMP file and decoding that into a
 * platform image. The header size, colour table length and bits length are worked out from the
 * header fields. Each length is checked against the bytes left in the stream before anything is
 * read, and the image is then drawn into the destination rectangle.
 */
using System;
using System.IO;
using System.Text;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class DIBStretchBltRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            uint rop = reader.ReadUInt32();
            Rect srcRect = reader.ReadRect16();
            // The file stores the destination as height, width, y, x, so the fields are read in
            // that order and then reordered into the Rect.
            short dstHeight = reader.ReadInt16(), dstWidth = reader.ReadInt16(), dstY = reader.ReadInt16(), dstX = reader.ReadInt16();
            Rect dstRect = new Rect(dstX, dstY, dstWidth, dstHeight);

            uint wLogColorSpace = reader.ReadUInt32();
            // The header size field has already been read, so 4 is subtracted from it; a 40-byte
            // header reads 36 more bytes. A size below 4 gives a negative length and the check
            // throws.
            byte[] dib_bytes = reader.ReadBytes(GetCheckedLength(reader, (long)wLogColorSpace - 4));

            if (dib_bytes.Length < 20)
            {
                throw new InvalidDataException("Bitmap record header is too short.");
            }

            // Offsets are 4 lower than in a BITMAPINFOHEADER because the size field is not in the
            // array, so offset 16 is the header's image-size field.
            uint headerSize = System.BitConverter.ToUInt32(dib_bytes, 16);
            int width = System.BitConverter.ToInt32(dib_bytes, 0);
            int height = System.BitConverter.ToInt32(dib_bytes, 4);
            ushort bitCount = System.BitConverter.ToUInt16(dib_bytes, 10);
            uint compression = System.BitConverter.ToUInt32(dib_bytes, 12);
            uint clrUsed = dib_bytes.Length >= 32 ? System.BitConverter.ToUInt32(dib_bytes, 28) : 0;
            // The table is clrUsed entries of 4 bytes each, or 2^bitCount entries for 1 to 8 bits.
            // For example, 8 bits with clrUsed 0 gives 256 × 4 = 1024 bytes, and 24 bits gives 0.
            long colorTableLength = 4L * (clrUsed != 0 ? clrUsed : (bitCount >= 1 && bitCount <= 8 ? 1u << bitCount : 0));
            // Compression 3 is BI_BITFIELDS; with a 40-byte header, three 4-byte colour masks
            // follow the header.
            if (compression == 3 && wLogColorSpace == 40)
            {
                colorTableLength += 12;
            }
            int colorTableSize = GetCheckedLength(reader, colorTableLength);
            byte[] colorTable = reader.ReadBytes(colorTableSize);
            // When the image size is 0, it is rows padded to 4 bytes times the row count. Width 10
            // at 24 bits gives (240 + 31) / 32 = 8 words, which is 32 bytes; times height 5 that
            // is 160.
            long bitsSize = headerSize != 0
                ? headerSize
                : ((Math.Abs((long)width) * bitCount + 31) / 32) * 4 * Math.Abs((long)height);
            int bitsLength = GetCheckedLength(reader, bitsSize);

            PlatformImage image;

            using (MemoryStream bitmapStream = new MemoryStream())
            {
                // ASCII encoding makes each char Write one byte, which the "BM" signature needs.
                // leaveOpen keeps the stream usable after the writer is disposed.
                using (BinaryWriter writer = new BinaryWriter(bitmapStream, Encoding.ASCII, true))
                {
                    //write bitmap FileHeader
                    writer.Write('B');
                    writer.Write('M');
                    //Next four bytes give file size.
                    writer.Write(14 + wLogColorSpace + (uint)colorTableSize + (uint)bitsLength);
                    //Four reserved bytes.
                    writer.Write((UInt32)0);
                    //Write offset to bits (fileHeader length + DIB header length)
                    writer.Write(14 + wLogColorSpace + (uint)colorTableSize);

                    //Write bitmap headerInfo and write rest of DIB
                    writer.Write(wLogColorSpace);
                    writer.Write(dib_bytes);
                    writer.Write(colorTable);
                    writer.Write(reader.ReadBytes(bitsLength));
                }

                // The image is decoded from the start of the stream, so the position is rewound
                // after writing.
                bitmapStream.Seek(0, SeekOrigin.Begin);
                image = PlatformFactory.CreateImage(bitmapStream);
            }

            drawingStateManager.DrawingContext.DrawImage(image, dstRect);
            // The image is used after this method returns, so it is not disposed here but handed
            // to the drawing context.
            drawingStateManager.DrawingContext.AddDisposable(image);
        }

        /// <summary>
        /// Returns the length as an int. It throws if the length is negative, is more than the
        /// bytes left, or does not fit an int; a stream that cannot seek is only held to
        /// int.MaxValue.
        /// </summary>
        private static int GetCheckedLength(BinaryReader reader, long length)
        {
            long remaining = reader.BaseStream.CanSeek
                ? reader.BaseStream.Length - reader.BaseStream.Position
                : int.MaxValue;

            if (length < 0 || length > remaining || length > int.MaxValue)
            {
                throw new InvalidDataException("Bitmap record size exceeds the available data.");
            }

            return (int)length;
        }
    }
}
