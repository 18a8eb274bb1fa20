using System;
using System.IO;

namespace SyreVan.Drawing
{
    /// <summary>
    /// A bitmap image read from BMP, PNG, GIF or JPEG data. Its size is read from the data's header, at 96 dots per inch;
    /// its pixels are not decoded.
    /// </summary>
    public partial class PlatformImage : IDisposable, IPlatformImage
    {
        public PlatformImage(byte[] data, int pixelWidth, int pixelHeight)
        {
            Data = data;
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
        }

        /// <summary>The encoded image.</summary>
        public byte[] Data { get; private set; }

        public int PixelWidth { get; }

        public int PixelHeight { get; }

        public double Width => PixelWidth;

        public double Height => PixelHeight;

        public bool IsDisposed => Data == null;

        public void Dispose()
        {
            Data = null;
        }

        /// <summary>Reads the size of an encoded image.</summary>
        /// <exception cref="NotSupportedException">The data is not an image of a known format.</exception>
        internal static PlatformImage Read(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            var d = memory.ToArray();

            int BigEndian16(int index) => d[index] << 8 | d[index + 1];
            int BigEndian32(int index) => BigEndian16(index) << 16 | BigEndian16(index + 2);

            if (d.Length >= 26 && d[0] == 'B' && d[1] == 'M')
                return new PlatformImage(d, Math.Abs(BitConverter.ToInt32(d, 18)), Math.Abs(BitConverter.ToInt32(d, 22)));
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new PlatformImage(d, BigEndian32(16), BigEndian32(20));
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
                return new PlatformImage(d, BitConverter.ToUInt16(d, 6), BitConverter.ToUInt16(d, 8));
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                // JPEG: the frame's size lies in its start-of-frame segment (SOF0 to SOF15, but DHT, JPG and DAC).
                for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; i += 2 + BigEndian16(i + 2))
                {
                    byte marker = d[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new PlatformImage(d, BigEndian16(i + 7), BigEndian16(i + 5));
                }
            }
            throw new NotSupportedException("The data is not an image of a known format.");
        }
    }
}
