/*
 * Builds an in-memory archive that the Grid2 reader can open, so conversion tests can start from
 * chosen grid XML. Files are collected first. ToStream compresses each one, writes the header and
 * file table with zero offsets and sizes, appends the compressed data, then seeks back into each
 * record to fill those fields in. Record positions are recomputed from the same string lengths the
 * table was written with, so both loops must keep the same field order.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SyreVan.Grids.Storage.Tests.Conversion
{
    /// <summary>
    /// Writes a user of the older program in its "SensoryArchive 2" pack: a header, a table of file records and
    /// each file's bytes (deflated, after a byte the reader skips).
    /// </summary>
    internal sealed class Grid2Archive
    {
        /// <summary>
        /// Files in the order added, which is also the order of their table records and their data.
        /// </summary>
        private readonly List<(string Name, byte[] Data)> _files = new List<(string, byte[])>();

        public Grid2Archive Add(string name, string text)
        {
            _files.Add((name, Encoding.UTF8.GetBytes(text)));
            return this;
        }

        /// <summary>
        /// Writes a 2-by-2 grid under Grids\&lt;name&gt;\grid.xml; cells is raw XML placed inside
        /// the cells element, and the licence key goes into the licencekey element.
        /// </summary>
        public Grid2Archive AddGrid(string name, string licenceKey, string cells) => Add($@"Grids\{name}\grid.xml",
            $@"<sensorygrid><grid><licencekey>{licenceKey}</licencekey><rows>2</rows><cols>2</cols><background style=""0""><backcolour>16777215</backcolour></background><cells>{cells}</cells></grid></sensorygrid>");

        public MemoryStream ToStream()
        {
            var compressed = new List<byte[]>();
            foreach (var file in _files)
            {
                var data = new MemoryStream();
                // The leading zero byte is the one the reader skips, and disposing the
                // DeflateStream flushes its last block before ToArray reads the data.
                data.WriteByte(0);
                using (var deflate = new DeflateStream(data, CompressionLevel.Optimal, true))
                {
                    deflate.Write(file.Data);
                }
                compressed.Add(data.ToArray());
            }

            var table = new MemoryStream();
            using (var writer = new BinaryWriter(table, Encoding.UTF8, true))
            {
                // The name goes as UTF-16 at the start of a 41-byte header with the rest left
                // zero, followed by the file count as a 4-byte integer.
                var header = new byte[41];
                Encoding.Unicode.GetBytes("SensoryArchive 2").CopyTo(header, 0);
                writer.Write(header);
                writer.Write(_files.Count);
                foreach (var file in _files)
                {
                    WriteString(writer, @"C:\Users\Alex\" + file.Name);
                    WriteString(writer, file.Name);
                    writer.Write(0); // offset, written below
                    writer.Write(0); // size
                    writer.Write(0);
                    WriteString(writer, file.Name);
                    WriteString(writer, "deflate");
                    // Uncompressed length, then 12 zero bytes that close the record.
                    writer.Write(file.Data.Length);
                    writer.Write(new byte[12]);
                }
            }

            var archive = new MemoryStream();
            archive.Write(table.ToArray());
            var offsets = new List<int>();
            foreach (var data in compressed)
            {
                // Offsets are absolute positions in the archive, because the table comes first.
                offsets.Add((int)archive.Position);
                archive.Write(data);
            }

            // Fill in each record's offset and size.
            using (var writer = new BinaryWriter(archive, Encoding.UTF8, true))
            {
                // Starts past the 41-byte header and the 4-byte count. Each offset field follows
                // two length-prefixed strings. After offset and size are written, the walk moves
                // past the three integers (12), the name and "deflate" strings, the length (4) and
                // the padding (12). For a first file with an 8-byte name and a 22-byte full path,
                // the offset goes at 45 + 2 + 22 + 2 + 8 = 79.
                long position = 41 + 4;
                for (int i = 0; i < _files.Count; i++)
                {
                    position += 2 + Encoding.UTF8.GetByteCount(@"C:\Users\Alex\" + _files[i].Name) + 2 + Encoding.UTF8.GetByteCount(_files[i].Name);
                    archive.Position = position;
                    writer.Write(offsets[i]);
                    writer.Write(compressed[i].Length);
                    position += 12 + 2 + Encoding.UTF8.GetByteCount(_files[i].Name) + 2 + Encoding.UTF8.GetByteCount("deflate") + 4 + 12;
                }
            }
            // Rewound so the reader starts at the header.
            archive.Position = 0;
            return archive;
        }

        /// <summary>
        /// Writes a 16-bit byte count and then the UTF-8 bytes, with no terminator.
        /// </summary>
        private static void WriteString(BinaryWriter writer, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }
    }
}
