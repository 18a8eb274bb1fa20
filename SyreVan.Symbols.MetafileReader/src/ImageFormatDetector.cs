using System;
using System.IO;
using SyreVan.Symbols.MetafileReader.Readers;

namespace SyreVan.Symbols.MetafileReader
{
    internal static class ImageFormatDetector
    {
        private const uint EmfHeaderType = 1;
        private const uint EmfSignature = 0x464D4520; // " EMF"
        internal const uint OptimisedEmfSignature = 0x464D4547; // "GEMF", which the optimiser writes
        internal const int EmfSignatureOffset = 40;

        /// <summary>The size of the header record of an optimised EMF, the smallest.</summary>
        private const uint OptimisedEmfHeaderSize = 44;

        private const uint PlaceableWmfKey = 0x9AC6CDD7;
        private const int PlaceableWmfHeaderSize = 22;
        private const int WmfHeaderWords = 9;

        /// <summary>
        /// The reader for a metafile (EMF, optimised EMF, WMF or placeable WMF), or null for anything else.
        /// An EMF's reader holds its header record, and a WMF's stream is left at its header: where a reader is
        /// returned, the stream is left at the first record it reads.
        /// </summary>
        public static MetafileReader? GetMetafileReader(Stream stream)
        {
            var start = new byte[8];
            if (stream.Read(start, 0, start.Length) < start.Length)
                return null;

            uint first = BitConverter.ToUInt32(start, 0), second = BitConverter.ToUInt32(start, 4);

            if (first == EmfHeaderType && second >= OptimisedEmfHeaderSize && second <= stream.Length)
            {
                var header = new byte[second];
                Array.Copy(start, header, start.Length);
                if (stream.Read(header, start.Length, header.Length - start.Length) < header.Length - start.Length)
                    return null;

                uint signature = BitConverter.ToUInt32(header, EmfSignatureOffset);
                return signature == EmfSignature || signature == OptimisedEmfSignature ? new EmfReader(header, signature == OptimisedEmfSignature) : null;
            }

            if (first == PlaceableWmfKey)
            {
                stream.Seek(PlaceableWmfHeaderSize, SeekOrigin.Begin);
                return new WmfReader();
            }

            // A WMF header: its type (1 in memory, 2 on disk), its size in words, and its version.
            ushort type = (ushort)first, headerWords = (ushort)(first >> 16), version = (ushort)second;
            if ((type == 1 || type == 2) && headerWords == WmfHeaderWords && (version == 0x0100 || version == 0x0300))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return new WmfReader();
            }

            return null;
        }
    }
}
