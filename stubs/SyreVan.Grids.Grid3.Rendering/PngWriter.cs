// Part of the thumbnail renderer's stand-in: writes RGBA pixels as a PNG image (the PNG file format:
// signature, IHDR, one zlib-compressed IDAT of unfiltered scanlines, IEND, each chunk with its CRC-32).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SyreVan.Grids.Grid3.Rendering
{
    internal static class PngWriter
    {
        private static readonly uint[] _crcTable = CreateCrcTable();

        public static byte[] Write(byte[] rgba, int width, int height)
        {
            using (var output = new MemoryStream())
            {
                output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });

                var header = new byte[13];
                WriteUInt32(header, 0, (uint)width);
                WriteUInt32(header, 4, (uint)height);
                header[8] = 8; // bit depth
                header[9] = 6; // colour type: RGBA
                WriteChunk(output, "IHDR", header);

                using (var data = new MemoryStream())
                {
                    using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
                        for (int y = 0; y < height; y++)
                        {
                            zlib.WriteByte(0); // filter: none
                            zlib.Write(rgba, y * width * 4, width * 4);
                        }
                    WriteChunk(output, "IDAT", data.ToArray());
                }

                WriteChunk(output, "IEND", Array.Empty<byte>());
                return output.ToArray();
            }
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var buffer = new byte[data.Length + 12];
            WriteUInt32(buffer, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
            Buffer.BlockCopy(data, 0, buffer, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
                crc = _crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            WriteUInt32(buffer, data.Length + 8, crc ^ 0xFFFFFFFF);
            output.Write(buffer, 0, buffer.Length);
        }

        private static void WriteUInt32(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint[] CreateCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
