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
            short dstHeight = reader.ReadInt16(), dstWidth = reader.ReadInt16(), dstY = reader.ReadInt16(), dstX = reader.ReadInt16();
            Rect dstRect = new Rect(dstX, dstY, dstWidth, dstHeight);

            uint wLogColorSpace = reader.ReadUInt32();
            byte[] dib_bytes = reader.ReadBytes(GetCheckedLength(reader, (long)wLogColorSpace - 4));

            if (dib_bytes.Length < 20)
            {
                throw new InvalidDataException("Bitmap record header is too short.");
            }

            uint headerSize = System.BitConverter.ToUInt32(dib_bytes, 16);
            int bitsLength = GetCheckedLength(reader, headerSize);

            PlatformImage image;

            using (MemoryStream bitmapStream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(bitmapStream, Encoding.ASCII, true))
                {
                    //write bitmap FileHeader
                    writer.Write('B');
                    writer.Write('M');
                    //Next four bytes give file size.
                    writer.Write(14 + wLogColorSpace + headerSize);
                    //Four reserved bytes.
                    writer.Write((UInt32)0);
                    //Write offset to bits (fileHeader length + DIB header length)
                    writer.Write(14 + wLogColorSpace);

                    //Write bitmap headerInfo and write rest of DIB
                    writer.Write(wLogColorSpace);
                    writer.Write(dib_bytes);
                    writer.Write(reader.ReadBytes(bitsLength));
                }

                bitmapStream.Seek(0, SeekOrigin.Begin);
                image = PlatformFactory.CreateImage(bitmapStream);
            }

            drawingStateManager.DrawingContext.DrawImage(image, dstRect);
            drawingStateManager.DrawingContext.AddDisposable(image);
        }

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
