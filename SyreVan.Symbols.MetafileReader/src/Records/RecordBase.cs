/*
 * Base record holding start and end stream offsets and an empty ProcessRecord that subclasses
 * override.
 */
using System;
using System.IO;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records
{
    internal abstract class RecordBase
    {
        public Int64 StartOffset;
        public Int64 EndOffset;

        internal virtual void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        { }
    }
}
