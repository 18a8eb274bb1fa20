/*
 * Reads the header's fields in order and keeps none of them: type, header size, version, two
 * 16-bit halves of the total size, object count, a 32-bit largest-record value and a parameter
 * count. The net effect is advancing the reader 18 bytes.
 */
using System;
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class HeaderRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            UInt16 type = reader.ReadUInt16();
            UInt16 headerSize = reader.ReadUInt16();
            UInt16 version = reader.ReadUInt16(); // version
            UInt16 totalWordsLow = reader.ReadUInt16();
            UInt16 totalWordsHigh = reader.ReadUInt16();
            UInt16 numObjects = reader.ReadUInt16();
            UInt32 maxRecord = reader.ReadUInt32();
            UInt16 numParams = reader.ReadUInt16(); // ignored
        }
    }
}
