using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class CreatePenRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var penStyle = (PenStyle)reader.ReadUInt16();

            var width = reader.ReadInt16();
            // This second 16-bit value is read only to advance the stream; only the first gives
            // the width.
            reader.ReadInt16();
            var color = reader.ReadColor();

            // Windows treats a 0.0 w as being a renderered as 1 device pixel wide
            // but we can't do that when using device independant drawing.

            double adjustedPenWidth = (double)width;
            if (adjustedPenWidth == 0.0)
                adjustedPenWidth = 1.0;

            var metafilePen = new MetafilePen();
            // The pen is created before the style switch, so the dash, join, cap and miter
            // settings below apply to this object unless PS_NULL replaces it.
            metafilePen.Pen = PlatformFactory.CreatePen(drawingStateManager.ObjectStore.CreateSolidColorBrush(color), adjustedPenWidth, false);
            switch (penStyle & PenStyle.PS_STYLE_MASK)
            {
                case PenStyle.PS_DASHDOTDOT:
                    metafilePen.Pen.SetDashStyle(new double[] { 2, 1, 1, 1, 1, 1 }, 0);
                    break;
                case PenStyle.PS_DASHDOT:
                    metafilePen.Pen.SetDashStyle(new double[] { 2, 1, 1, 1 }, 0);
                    break;
                case PenStyle.PS_DASH:
                    metafilePen.Pen.SetDashStyle(new double[] { 2, 1 }, 0);
                    break;
                case PenStyle.PS_DOT:
                    metafilePen.Pen.SetDashStyle(new double[] { 1 }, 0);
                    break;
                case PenStyle.PS_NULL:
                    // The replacement pen gets no colour or width, but the cap, join and miter
                    // settings below are still applied to it.
                    metafilePen.Pen = PlatformFactory.CreatePen(false);
                    break;
                case PenStyle.PS_INSIDEFRAME:
                    // EllipseRecord.DrawEllipse reads this flag to shrink the bounds by half the
                    // pen thickness.
                    metafilePen.IsInsideFrame = true;
                    break;
                case PenStyle.PS_USERSTYLE:
                    Logger.Instance.Warn("Pen style PS_USERSTYLE not implemented.");
                    break;
                case PenStyle.PS_ALTERNATE:
                    Logger.Instance.Warn("Pen style PS_ALTERNATE not implemented.");
                    break;
                case PenStyle.PS_SOLID:
                    break;
                default:
                    Logger.Instance.Warn("Unknown pen style.");
                    break;
            }
            PlatformPenLineCap endCap;
            // Only the square and flat cap values change the cap; the PS_SOLID case and unknown
            // values both give a round cap.
            switch (penStyle & PenStyle.PS_ENDCAP_MASK)
            {
                case PenStyle.PS_SOLID:
                    endCap = PlatformPenLineCap.Round;
                    break;
                case PenStyle.PS_ENDCAP_SQUARE:
                    endCap = PlatformPenLineCap.Square;
                    break;
                case PenStyle.PS_ENDCAP_FLAT:
                    endCap = PlatformPenLineCap.Flat;
                    break;
                default:
                    Logger.Instance.Warn("Unknown pen end cap.");
                    endCap = PlatformPenLineCap.Round;
                    break;
            }
            // As with caps, only bevel and miter change the join, and anything else ends up round.
            switch (penStyle & PenStyle.PS_JOIN_MASK)
            {
                case PenStyle.PS_SOLID:
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Round);
                    break;
                case PenStyle.PS_JOIN_BEVEL:
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Bevel);
                    break;
                case PenStyle.PS_JOIN_MITER:
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Miter);
                    break;
                default:
                    Logger.Instance.Warn("Unknown pen join.");
                    metafilePen.Pen.SetLineJoin(PlatformPenLineJoin.Round);
                    break;
            }
            metafilePen.Pen.SetLineCap(endCap);
            metafilePen.Pen.SetMiterLimit(drawingStateManager.MiterLimit);
            drawingStateManager.ObjectStore.Add(null, metafilePen, this);
        }
    }
}
