/*
 * Reads a 16-bit object index and removes that entry from the object store, passing this record
 * along.
 */
using System;
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class DeleteObjectRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            UInt16 index = reader.ReadUInt16();

            drawingStateManager.ObjectStore.Remove(index, this);
        }
    }
}
