/*
 * Reads a pen-creation record in order: id, style, width, four skipped bytes, colour. It builds a
 * MetafilePen whose dash pattern, end cap and join each come from a separately masked part of the
 * style, and applies the current miter limit. It then stores the pen in the object store,
 * selecting it at once when the optimised-select flag is set.
 */
using System.IO;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    /// <summary>
    /// Creates a logical pen that has the specified style, width and colour.
    /// </summary>
    internal class CreatePenRecord : RecordBase
    {
        internal PenStyle PenStyle;

        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            uint penId = reader.ReadUInt32Truncated(drawingStateManager);
            this.PenStyle = (PenStyle)reader.ReadUInt32TruncatedTo16(drawingStateManager);
            uint width = reader.ReadUInt32Truncated(drawingStateManager);
            reader.ReadIgnoredBytes(drawingStateManager, 4);
            var color = reader.ReadColorTruncated(drawingStateManager);

            MetafilePen metafilePen = new MetafilePen();

            metafilePen.Pen = PlatformFactory.CreatePen(
                drawingStateManager.ObjectStore.CreateSolidColorBrush(color),
                width,
                false);

            // Dash arrays alternate dash and gap lengths, so PS_DASHDOT's {2, 1, 1, 1} is a long
            // dash, a gap, a short dash and a gap. Style values not listed here leave the pen
            // solid.
            switch(this.PenStyle & PenStyle.PS_STYLE_MASK){
                case PenStyle.PS_DASHDOTDOT:
                    metafilePen.Pen.SetDashStyle(new double[] {2, 1, 1, 1, 1, 1}, 0);
                    break;
                case PenStyle.PS_DASHDOT:
                    metafilePen.Pen.SetDashStyle(new double[] {2, 1, 1, 1 }, 0);
                    break;
                case PenStyle.PS_DASH:
                    metafilePen.Pen.SetDashStyle(new double[] { 2, 1 }, 0);
                    break;
                case PenStyle.PS_DOT:
                    metafilePen.Pen.SetDashStyle(new double[] { 1 }, 0);
                    break;
                // The null pen replaces the coloured pen entirely, so the width and colour read
                // above are dropped. The cap, join and miter steps below then apply to this
                // replacement pen.
                case PenStyle.PS_NULL:
                    metafilePen.Pen = PlatformFactory.CreatePen();
                    break;
                // Inside-frame only sets a flag on the wrapper; the pen itself stays solid.
                case PenStyle.PS_INSIDEFRAME:
                    metafilePen.IsInsideFrame = true;
                    break;
                case PenStyle.PS_SOLID:
                default:
                    break;
            }

            // Any end cap value other than square or flat gives a round cap. Joins below fall back
            // to round in the same way.
            switch(this.PenStyle & PenStyle.PS_ENDCAP_MASK){
                case PenStyle.PS_ENDCAP_SQUARE:
                    metafilePen.Pen.SetLineCap(PlatformPenLineCap.Square);
                    break;
                case PenStyle.PS_ENDCAP_FLAT:
                    metafilePen.Pen.SetLineCap(PlatformPenLineCap.Flat);
                    break;
                default:
                    metafilePen.Pen.SetLineCap(PlatformPenLineCap.Round);
                    break;
            }

            switch(this.PenStyle & PenStyle.PS_JOIN_MASK){
                case PenStyle.PS_JOIN_BEVEL:
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Bevel);
                    break;
                case PenStyle.PS_JOIN_MITER:
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Miter);
                    break;
                default:
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Round);
                    break;
            }

            // Applies the drawing state's miter limit as it stands when this record is processed.
            metafilePen.Pen.SetMiterLimit(drawingStateManager.MiterLimit);

            drawingStateManager.ObjectStore.Add(penId, metafilePen, this);

            if ((this.PenStyle & PenStyle.OPTIMISED_SELECT) == PenStyle.OPTIMISED_SELECT){
                drawingStateManager.ObjectStore.SelectObject(penId, this);
            }
        }
    }
}
