/*
 * Reads the header's size and frame fields into DrawingStateManager. In the optimised form it also
 * reads a second pair of sizes and writes them over the leading 16 bytes through
 * ByteOptimisations. It then marks the original position of those 16 bytes with null entries.
 * SetFrameOptimisations writes a frame rectangle at byte offset 24 of the same table.
 */
using System.Collections.Generic;
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class HeaderRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            // The offsets written later are relative to this start position.
            var frameStart = reader.BaseStream.Position;

            drawingStateManager.DeviceSize = new Size(reader.ReadUInt32(), reader.ReadUInt32());
            drawingStateManager.Millimeters = new Size(reader.ReadUInt32(), reader.ReadUInt32());

            drawingStateManager.Frame = reader.ReadRect32();

            //dwSignature
            reader.ReadUInt32();

            //dwVersion/nBytes/nRecords/nHandles/sReserved/nDescription/offDescription/nPalEntries (28 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 28);

            if (drawingStateManager.ByteOptimisations != null)
            {
                var sizeStart = reader.BaseStream.Position;

                // These later values replace the ones read at frameStart.
                drawingStateManager.DeviceSize = new Size(reader.ReadUInt32(), reader.ReadUInt32());
                drawingStateManager.Millimeters = new Size(reader.ReadUInt32(), reader.ReadUInt32());

                // Sizes are cast to int before writing, which drops any fractional part.
                drawingStateManager.ByteOptimisations.Write(frameStart, (int)drawingStateManager.DeviceSize.Width);
                drawingStateManager.ByteOptimisations.Write(frameStart + 4, (int)drawingStateManager.DeviceSize.Height);
                drawingStateManager.ByteOptimisations.Write(frameStart + 8, (int)drawingStateManager.Millimeters.Width);
                drawingStateManager.ByteOptimisations.Write(frameStart + 12, (int)drawingStateManager.Millimeters.Height);

                for (var i = 0; i < 16; i++)
                {
                    drawingStateManager.ByteOptimisations[sizeStart + i] = null;
                }
            }
        }

        internal static void SetFrameOptimisations(Rect frame, Dictionary<long, byte?> byteOptimisations)
        {
            // Does nothing when no optimisation table is in use.
            if (byteOptimisations != null)
            {
                byteOptimisations.Write(24, frame);
            }
        }
    }
}
