using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.MetafileReader.Records.Wmf;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    /// <summary>Writes small EMF and WMF files: an int is 4 bytes, a short 2, a byte 1, a float 4, a string UTF-16 with a terminating zero.</summary>
    internal static class MetafileWriter
    {
        public static byte[] Values(params object[] values)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (var value in values)
            {
                switch (value)
                {
                    case int i: writer.Write(i); break;
                    case uint u: writer.Write(u); break;
                    case short s: writer.Write(s); break;
                    case byte b: writer.Write(b); break;
                    case float f: writer.Write(f); break;
                    case string text: writer.Write(Encoding.Unicode.GetBytes(text + "\0")); break;
                    case byte[] bytes: writer.Write(bytes); break;
                    default: throw new ArgumentException(value.GetType().Name);
                }
            }
            return stream.ToArray();
        }

        /// <summary>An EMF record, padded to a multiple of 4 bytes.</summary>
        public static byte[] Emr(RecordType type, params object[] values)
        {
            var data = Values(values);
            var padded = new byte[(data.Length + 3) / 4 * 4];
            data.CopyTo(padded, 0);
            return Values((uint)type, 8 + padded.Length, padded);
        }

        /// <summary>
        /// An EMF: its header (frame in 0.01 mm; a reference device of <paramref name="devicePixels"/> pixels over
        /// <paramref name="deviceMillimeters"/> mm), the records, and an EOF record.
        /// </summary>
        public static byte[] Emf((int Left, int Top, int Right, int Bottom) frame, int devicePixels, int deviceMillimeters, params byte[][] records)
        {
            var body = records.Concat(new[] { Emr(RecordType.EMR_EOF, 0, 0, 20) }).SelectMany(r => r).ToArray();
            var header = Values(1, 108, 0, 0, frame.Right / 10, frame.Bottom / 10, frame.Left, frame.Top, frame.Right, frame.Bottom,
                0x464D4520, 0x10000, 108 + body.Length, records.Length + 2, (short)8, (short)0, 0, 0, 0,
                devicePixels, devicePixels, deviceMillimeters, deviceMillimeters, 0, 0, 0, deviceMillimeters * 1000, deviceMillimeters * 1000);
            return header.Concat(body).ToArray();
        }

        /// <summary>An EMF whose frame is 100 × 100 pixels of a device of 1 pixel a millimetre.</summary>
        public static byte[] Emf(params byte[][] records) => Emf((0, 0, 10000, 10000), 1000, 1000, records);

        /// <summary>A WMF record: its size in words, its function and its parameters.</summary>
        public static byte[] Wmr(RecordFunction function, params object[] values)
        {
            var data = Values(values);
            var padded = new byte[(data.Length + 1) / 2 * 2];
            data.CopyTo(padded, 0);
            return Values(3 + padded.Length / 2, (short)function, padded);
        }

        /// <summary>A placeable WMF: its placeable header, its header, the records and an EOF record.</summary>
        public static byte[] Wmf(params byte[][] records)
        {
            var body = records.Concat(new[] { Values(3, (short)0) }).SelectMany(r => r).ToArray();
            var placeable = Values(unchecked((int)0x9AC6CDD7), (short)0, (short)0, (short)0, (short)100, (short)100, (short)1440, 0, (short)0);
            var header = Values((short)1, (short)9, (short)0x300, (short)((18 + body.Length) / 2), (short)0, (short)4, 16, (short)0);
            return placeable.Concat(header).Concat(body).ToArray();
        }

        /// <summary>The optimised form of a metafile: each byte the map names is replaced, or left out where it maps to null.</summary>
        public static byte[] Optimise(byte[] metafile, Dictionary<long, byte?> byteOptimisations)
        {
            var result = new List<byte>();
            for (long i = 0; i < metafile.Length; i++)
            {
                if (!byteOptimisations.TryGetValue(i, out var replacement))
                    result.Add(metafile[i]);
                else if (replacement.HasValue)
                    result.Add(replacement.Value);
            }
            return result.ToArray();
        }
    }
}
