/*
 * Drives the reading of a metafile stream into a drawing context. Subclasses parse the header and
 * each record, and ReadMetafile loops until one of them reports the end, then gathers the used
 * colour brushes and works out the rendered bounds. The shared ProcessRecord helper runs a parsed
 * record, stops on overruns and reads past leftover record bytes. An unoptimised reader also maps
 * the stream offsets of bytes that played no part in the drawing to null.
 */
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.SymbolLibraryService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.Symbols.MetafileReader
{
    internal abstract class MetafileReader
    {
        /// <summary>
        /// Keyed by absolute stream offset, where a null value marks that byte as unneeded. It
        /// stays null for optimised readers, so no marking happens.
        /// </summary>
        public Dictionary<long, byte?>? ByteOptimisations { get; private set; }
        public MetafileBrushes? SolidColorBrushes { get; private set; }
          
        protected MetafileReader(bool optimised)
        {
            if (!optimised) 
                ByteOptimisations = new Dictionary<long, byte?>();
        }
        
        /// <summary>
        /// Reads a stream of bytes as an Windows Metafile.
        /// </summary>
        /// <param name="reader"><see cref="BinaryReader"/> containing the metafile bytes.</param>
        /// <param name="drawingContext"><see cref="PlatformDrawingContext"/> that the data should be drawn into.</param>
        /// <param name="pictureLibrary"><see cref="KnownPictureLibraries"/> for knowing the source of the metafile.</param>
        /// <param name="skinToneOverride"><see cref="SkinTone"/> to override the color rendering.</param>
        /// <returns>The source bounds of the metafile.</returns>
        public Rect ReadMetafile(BinaryReader? reader, PlatformDrawingContext drawingContext, KnownPictureLibraries pictureLibrary, SkinTone skinToneOverride)
        {
            if (drawingContext == null)
                throw new ArgumentNullException(nameof(drawingContext));
            if (reader == null) 
                return Rect.Empty;

            ByteOptimisations?.Clear();

            using DrawingStateManager drawingStateManager = new DrawingStateManager(drawingContext, pictureLibrary, ByteOptimisations);
            try
            {
                // Both methods return true when reading should stop, so a header that reports the
                // end means no records are read.
                bool eof = ProcessHeader(reader, reader.BaseStream, drawingStateManager);
                while (!eof)
                    eof = ProcessRecord(reader, reader.BaseStream, drawingStateManager);
            }
            catch (EndOfStreamException)
            {
                // Truncated metafile - end of stream has been reached but no end record has been found
                Logger.Instance.Warn("Unexpected end of stream.");
            }

            // Collected only after every record has run, so the usage flags are final.
            SolidColorBrushes = drawingStateManager.ObjectStore.GetBrushes(pictureLibrary, skinToneOverride);

            if (ByteOptimisations != null)
            {
                // Each unused record marks its byte range from StartOffset up to, but not
                // including, EndOffset.
                foreach (var record in drawingStateManager.UnusedRecords)
                {
                    for (var i = record.StartOffset; i < record.EndOffset; i++)
                        ByteOptimisations[i] = null;
                }
            }

            var bounds = drawingStateManager.Frame;
            // Without a frame, a millimetre size and a device size, the physical scaling below
            // can't be formed, so the logical window is returned unchanged.
            if (bounds == default || drawingStateManager.Millimeters == default || drawingStateManager.DeviceSize == default)
                return drawingStateManager.Window;

            // Frame units are hundredths of a millimetre. A frame 2000 wide on a device of 1024
            // pixels over 320 mm becomes 20 mm times 3.2, or 64 pixels.
            var transform = PlatformFactory.CreateTransformGroup();
            transform.AddChild(PlatformFactory.CreateScaleTransform(0.01, 0.01)); // 0.01mm to mm
            transform.AddChild(PlatformFactory.CreateScaleTransform(drawingStateManager.DeviceSize.Width / drawingStateManager.Millimeters.Width, drawingStateManager.DeviceSize.Height / drawingStateManager.Millimeters.Height)); // mm to pixels
            // The viewport-to-window mapping is appended only when both rectangles are set.
            if (drawingStateManager.Viewport != default)
            {
                if (drawingStateManager.Window != default)
                    transform.AddChild(TransformHelper.GetTransformBetweenRects(drawingStateManager.Viewport, drawingStateManager.Window));
            }

            var widgitBounds = drawingStateManager.WidgitBoundsMarkers;
            if (widgitBounds != null) //Some symbols (Widgit) annouce the intended bounds of the symbol in funny data records. If so, use that, and anything else that's freak enough to go outside.
            {
                // Worked case for one marker at X 10, Y 5, width 2, height 3: left 6, top 2, right
                // 14, bottom 8. The result is then widened to cover the transformed frame and
                // mapped back into frame units for SetFrameOptimisations.
                double left = widgitBounds.Min(m => m.X - m.Width - m.Width);
                double top = widgitBounds.Min(m => m.Y - m.Height);

                Rect expandedBounds = new Rect(left, top, widgitBounds.Max(m => m.Right + m.Width) - left, widgitBounds.Max(m => m.Bottom) - top);
                expandedBounds = Rect.Union(expandedBounds, transform.TransformBounds(drawingStateManager.Frame));

                SetFrameOptimisations(transform.Inverse.TransformBounds(expandedBounds));
                return expandedBounds;
            }
            else
            {
                return transform.TransformBounds(drawingStateManager.Frame);
            }
        }      

        /// <summary>
        /// This base version throws, so any subclass whose records produce Widgit bounds markers
        /// must provide its own.
        /// </summary>
        protected virtual void SetFrameOptimisations(Rect bounds)
        {
            throw new NotImplementedException();
        }

        internal abstract bool ProcessHeader(BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager);
        internal abstract bool ProcessRecord(BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager);

        /// <summary>
        /// Returns how many bytes after the parsed part of a record are read past without being
        /// marked in ByteOptimisations.
        /// </summary>
        internal abstract long TruncateRecord(long recordStart, uint recordSize);

        internal bool ProcessRecord(RecordBase? record, BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager, long headerLength, long recordEnd)
        {
            // The caller has already read the record header, so the header length is subtracted to
            // get the record start.
            long recordStart = stream.Position - headerLength;
            if (record != null)
            {
                record.StartOffset = recordStart;
                record.EndOffset = recordEnd;

                record.ProcessRecord(reader, drawingStateManager);
            }
            else
            {
                // Only the header of an unknown record has been consumed at this point. Those
                // bytes are marked now, and the rest by the loop below.
                if (ByteOptimisations != null)
                {
                    for (var i = recordStart; i < stream.Position; i++)
                        ByteOptimisations[i] = null;
                }
            }

            long remaining = recordEnd - stream.Position;
            // A record parser that read past the declared end stops the whole read by returning
            // true.
            if (remaining < 0)
            {
                // Unable to read requested number of octets
                Logger.Instance.Warn("Record buffer overrun.");
                return true;
            }

            if (remaining > 0)
            {
                // Worked case: a record ends 20 bytes after its start and the parser stopped at
                // 14, leaving 6. If TruncateRecord gives 2, those 2 bytes are read plainly and the
                // last 4 are marked null.
                long unnecessary = record == null ? 0 : TruncateRecord(recordStart, (uint)(stream.Position - recordStart));
                while (unnecessary > 0)
                {
                    reader.ReadByte();
                    unnecessary--;
                    remaining--;
                }

                for (int i = 0; i < remaining; i++)
                {
                    ByteOptimisations?.Add(stream.Position, null);

                    reader.ReadByte(); // Advance stream position
                }
            }

            return false;
        }
    }
}
