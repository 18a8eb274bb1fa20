/*
 * Reads an extended pen definition and turns it into a platform pen with a dash pattern, end cap,
 * line join and miter limit. The pen is stored in ObjectStore under the record's index. The style
 * bits also decide whether the pen is an inside-frame pen, which EllipseRecord uses to shrink its
 * rectangle. With the OPTIMISED_SELECT flag set, the new pen is also selected at once.
 */
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class ExtCreatePenRecord : RecordBase
    {
        internal PenStyle PenStyle;

        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var penIndex = reader.ReadUInt32Truncated(drawingStateManager);

            //dwOffBmi/cbBmi/dwOffBits/cbBits (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            // The 32-bit pen style is read as a 16-bit style word, followed by a type byte and one
            // skipped byte.
            PenStyle = (PenStyle)reader.ReadUInt16();

            var penType = (PenType)reader.ReadByte();

            reader.ReadIgnoredBytes(drawingStateManager, 1);

            // Geometric pens give user dash lengths in logical units, so those lengths are scaled
            // by the pen width below.
            var logicalUnits = (penType & PenType.PS_TYPE_MASK) == PenType.PS_GEOMETRIC;

            var width = reader.ReadUInt32();

            // This value is read and not used.
            reader.ReadUInt32TruncatedToByte(drawingStateManager);

            var color = reader.ReadColorTruncated(drawingStateManager);

            //dwReserved (4 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 4);

            uint[] userStyle;
            if ((PenStyle & PenStyle.PS_STYLE_MASK) == PenStyle.PS_USERSTYLE)
            {
                var numEntries = reader.ReadUInt32Truncated(drawingStateManager);
                // Each user dash entry takes 4 bytes, so a count larger than the rest of the
                // stream can hold fails here, before the array is allocated.
                if ((long)numEntries * 4 > reader.BaseStream.Length - reader.BaseStream.Position)
                {
                    throw new EndOfStreamException();
                }

                userStyle = new uint[numEntries];
                for (var i = 0; i < userStyle.Length; i++)
                {
                    userStyle[i] = reader.ReadUInt32();
                }
            }
            else
            {
                userStyle = new uint[0];
                //dwNumEntries ignored
                reader.ReadIgnoredBytes(drawingStateManager, 4);
            }

            var pen = PlatformFactory.CreatePen(drawingStateManager.ObjectStore.CreateSolidColorBrush(color), width, false);
            var platformPen = new MetafilePen(pen);

            // Only the style bits are compared; any style not listed keeps the pen as it was
            // created.
            switch (PenStyle & PenStyle.PS_STYLE_MASK)
            {
                case PenStyle.PS_SOLID:
                    pen.SetDashStyle(new double[0], 0);
                    break;

                case PenStyle.PS_DASH:
                    pen.SetDashStyle(new double[] { 2, 2 }, 1);
                    break;

                case PenStyle.PS_DOT:
                    pen.SetDashStyle(new double[] { 0, 2 }, 0);
                    break;

                case PenStyle.PS_DASHDOT:
                    pen.SetDashStyle(new double[] { 2, 2, 0, 2 }, 1);
                    break;

                case PenStyle.PS_DASHDOTDOT:
                    pen.SetDashStyle(new double[] { 2, 2, 0, 2, 0, 2 }, 1);
                    break;

                case PenStyle.PS_USERSTYLE:
                    // Example: a geometric pen of width 3 with entries 6 and 3 gets the pattern 2,
                    // 1; cosmetic pens keep the raw entries.
                    pen.SetDashStyle(userStyle.Select(val => logicalUnits ? val / (double)width : val).ToArray(), 0);
                    break;

                case PenStyle.PS_NULL:
                    // The null style swaps in a transparent zero-width pen. The cap and join
                    // switches below still act on the original pen object, while the miter limit
                    // goes to the replacement.
                    platformPen.Pen = PlatformFactory.CreatePen(PlatformFactory.CreateSolidColorBrush(Colors.Transparent, true), 0, false);
                    break;

                case PenStyle.PS_INSIDEFRAME:
                    platformPen.IsInsideFrame = true;
                    break;
            }

            // A masked value equal to PS_SOLID selects round end caps; values outside the three
            // cases leave the cap as created.
            switch (PenStyle & PenStyle.PS_ENDCAP_MASK)
            {
                case PenStyle.PS_SOLID:
                    pen.SetEndLineCap(PlatformPenLineCap.Round);
                    break;

                case PenStyle.PS_ENDCAP_SQUARE:
                    pen.SetEndLineCap(PlatformPenLineCap.Square);
                    break;

                case PenStyle.PS_ENDCAP_FLAT:
                    pen.SetEndLineCap(PlatformPenLineCap.Flat);
                    break;
            }

            // Joins follow the same pattern: PS_SOLID in the join bits means round joins.
            switch (PenStyle & PenStyle.PS_JOIN_MASK)
            {
                case PenStyle.PS_SOLID:
                    pen.SetLineJoin(PlatformPenLineJoin.Round);
                    break;

                case PenStyle.PS_JOIN_BEVEL:
                    pen.SetLineJoin(PlatformPenLineJoin.Bevel);
                    break;

                case PenStyle.PS_JOIN_MITER:
                    pen.SetLineJoin(PlatformPenLineJoin.Miter);
                    break;
            }

            platformPen.Pen.SetMiterLimit(drawingStateManager.MiterLimit);

            drawingStateManager.ObjectStore.Add(penIndex, platformPen, this);

            if ((PenStyle & PenStyle.OPTIMISED_SELECT) == PenStyle.OPTIMISED_SELECT)
            {
                // Add comes first, so the index refers to this pen when it is selected.
                drawingStateManager.ObjectStore.SelectObject(penIndex, this);
            }
        }
    }
}
