/*
 * Draws one ASCII string from a WMF text record at the given position, using the selected typeface
 * and the current text colour. Text with no width scaling is drawn directly. Otherwise the text is
 * turned into geometry and stretched horizontally about its start point.
 */
using System.IO;
using System.Text;
using System.Globalization;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Outputs a string at a certain position. 
    /// </summary>
    internal class TextOutRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, 
                                            DrawingStateManager drawingStateManager)
        {
            //Read number of characters in string
            short noCharsInString = reader.ReadInt16();

            //Read the array of string chars.
            byte[] stringAsByteArray = reader.ReadBytes(noCharsInString);

            // For example, 5 characters consume 6 bytes, so the coordinates that follow start on a
            // 16-bit boundary.
            if ((noCharsInString % 2) != 0)
            {
                //Words are 2 bytes long. Word align.
                reader.ReadByte();
            }

            // ASCII decoding turns bytes above 127 into '?'.
            string outputString = Encoding.ASCII.GetString(stringAsByteArray);

            // The start point is stored y first.
            short yStartPos = reader.ReadInt16();
            short xStartPos = reader.ReadInt16();

            Point startPoint = new Point(xStartPos, yStartPos);

            MetafileTypeface typeface = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafileTypeface>(this);
            PlatformSolidColorBrush textBrush = PlatformFactory.CreateSolidColorBrush(drawingStateManager.DrawingState.GetTextColor(), false);

            PlatformFormattedText text = PlatformFactory.CreateFormattedText(
                outputString,
                CultureInfo.CurrentCulture,
                PlatformFlowDirection.LeftToRight,
                typeface.Typeface,
                typeface.FontSize,
                textBrush);

            // This is an exact comparison, so any scaling other than exactly 1.0 takes the
            // geometry path below.
            if (typeface.WidthScaling == 1.0)
            {
                //Draw text normally if we don't need to do any transforms to stretch/shrink.
                drawingStateManager.DrawingContext.DrawText(text, startPoint);
                return;
            }

            PlatformGeometry textGeometry = text.BuildGeometry(startPoint);

            //Otherwise transform into position etc.  
            drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateTranslateTransform(startPoint.X, startPoint.Y));
            // Together with the translates on either side, this scales about the start point. With
            // start x 100 and scaling 0.5, a glyph point at x 140 moves to 120 while the start
            // stays put.
            drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateScaleTransform(typeface.WidthScaling, 1.0));
            drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateTranslateTransform(-startPoint.X, -startPoint.Y));
            drawingStateManager.DrawingContext.DrawGeometry(textBrush, PlatformFactory.CreatePen(), textGeometry);
            // There is one pop per pushed transform; they must stay balanced, or later drawing
            // inherits the stretch.
            drawingStateManager.DrawingContext.Pop();
            drawingStateManager.DrawingContext.Pop();
            drawingStateManager.DrawingContext.Pop();
        }
    }
}
