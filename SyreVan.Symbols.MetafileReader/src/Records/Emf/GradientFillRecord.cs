/*
 * Draws a gradient fill as flat-coloured triangles. It reads the vertex table, then fills and
 * strokes the triangle for each index triple in the colour of that triple's first vertex. In the
 * optimised form only triangle mode is handled, and any other mode is reported to ObjectStore as
 * unused.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class GradientFillRecord : RecordBase
    {
        /// <summary>
        /// One vertex with its position and colour; the colour keeps only one byte of each channel.
        /// </summary>
        class TriVertex
        {
            public Point point;
            public Color color;
        }

        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            var nVer = reader.ReadUInt32Truncated(drawingStateManager);
            var nTri = reader.ReadUInt32Truncated(drawingStateManager);

            // In the optimised form, a null entry is recorded at the current stream position,
            // which is the byte where the mode is read next.
            if (drawingStateManager.ByteOptimisations != null)
            {
                drawingStateManager.ByteOptimisations.Add(reader.BaseStream.Position, null);
            }

            // The optimised form keeps only gradient fills of triangles (mode 2), and leaves out their mode.
            if (drawingStateManager.ByteOptimisations != null && reader.ReadUInt32TruncatedToByte(drawingStateManager) != 2)
            {
                drawingStateManager.ObjectStore.AddUnusedRecord(this);
                return;
            }

            // Checks that the vertex table fits in what remains of the stream, using 16 bytes per
            // vertex in the optimised form and 7 otherwise, before the array is allocated.
            if ((long)nVer * (drawingStateManager.ByteOptimisations != null ? 16 : 7) > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new EndOfStreamException();
            }

            var triVertex = new TriVertex[nVer];
            for (var i = 0; i < nVer; i++)
            {
                var point = reader.ReadPoint32TruncatedTo16(drawingStateManager);

                //16 bit colour
                reader.ReadIgnoredBytes(drawingStateManager, 1);
                // Each channel is 16 bits little-endian, and skipping its first byte keeps the
                // high byte, so a channel of 0x1200 gives 0x12.
                var red = reader.ReadByte();
                reader.ReadIgnoredBytes(drawingStateManager, 1);
                var green = reader.ReadByte();
                reader.ReadIgnoredBytes(drawingStateManager, 1);
                var blue = reader.ReadByte();

                //dwReserved
                reader.ReadIgnoredBytes(drawingStateManager, 2);

                triVertex[i] = new TriVertex
                {
                    point = point,
                    color = Color.FromRgb(red, green, blue)
                };
            }

            for (var i = 0; i < nTri; i++)
            {
                var index0 = reader.ReadUInt32Truncated(drawingStateManager);
                var index1 = reader.ReadUInt32Truncated(drawingStateManager);
                var index2 = reader.ReadUInt32Truncated(drawingStateManager);

                // Triangles that name any vertex outside the table are skipped; with three
                // vertices, the triple 0, 1, 3 is ignored.
                if (index0 >= triVertex.Length || index1 >= triVertex.Length || index2 >= triVertex.Length)
                {
                    continue;
                }

                var platformBrush = PlatformFactory.CreateSolidColorBrush(triVertex[index0].color, false);
                // Stroking with a 2-wide pen in the fill colour extends the triangle by one unit
                // beyond each edge.
                var platformPen = PlatformFactory.CreatePen(platformBrush, 2, false);

                // Each triangle becomes a single closed figure that uses the current fill rule.
                drawingStateManager.DrawingContext.DrawGeometry(platformBrush, platformPen, PlatformFactory.CreateStreamGeometry(
                    drawingStateManager.DrawingState.PathBuilder.FillRule,
                    new[]
                    {
                        new[]
                        {
                            triVertex[index0].point,
                            triVertex[index1].point,
                            triVertex[index2].point
                        }
                    },
                    true, true
                    ));
            }
        }
    }
}
