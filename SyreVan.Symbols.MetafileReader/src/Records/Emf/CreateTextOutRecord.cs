/*
 * Draws one text record with the currently selected font. It reads the start point, the character
 * count and the UTF-16 characters, then builds formatted text in the current text colour. The
 * drawing state's text alignment sets both the horizontal alignment and the origin. If the font
 * has an escapement, the text is drawn inside a rotation that is pushed before the draw and popped
 * after it.
 */
using System.Collections.Generic;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records.Wmf;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    /// <summary>
    /// Performs text on the metafile by using selected font typeface.
    /// </summary>
    internal class CreateTextOutRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            // The font comes from the object store, so a font record must be selected before this
            // record for the text to use it.
            MetafileTypeface typeface = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafileTypeface>(this);

            // A font of size zero draws nothing, and the method returns before it reads any of the
            // record's fields.
            if (typeface.FontSize == 0)
            {
                return;
            }

            reader.ReadIgnoredBytes(drawingStateManager, 28); //Text rectangle
            // The start point is the anchor that the alignment below is measured from.
            Point startPoint = reader.ReadPoint32TruncatedTo16(drawingStateManager);
            uint chars = reader.ReadUInt32Truncated(drawingStateManager);
            reader.ReadIgnoredBytes(drawingStateManager, 28); //Background rectangle

            // The characters are UTF-16 with two bytes each, so a count of 5 reads 10 bytes.
            string text = System.Text.Encoding.Unicode.GetString(reader.ReadBytes(2 * (int)chars));
            
            PlatformSolidColorBrush textBrush = PlatformFactory.CreateSolidColorBrush(drawingStateManager.DrawingState.GetTextColor(), false);

            PlatformFormattedText formattedString = PlatformFactory.CreateFormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                PlatformFlowDirection.LeftToRight,
                typeface.Typeface,
                typeface.FontSize,
                textBrush);

            // Horizontal alignment is applied to the formatted text itself, while vertical
            // alignment moves the origin; both read the same alignment value.
            formattedString = TextUtil.GetTextAlignment(formattedString, drawingStateManager.DrawingState.GetTextAlignment());
            Point origin = TextUtil.GetTextVAlignment(startPoint, formattedString, drawingStateManager.DrawingState.GetTextAlignment());

            if (typeface.EscapementAngle == 0)
            {
                drawingStateManager.DrawingContext.DrawText(formattedString, origin);
            }
            else
            {
                // Escapement is in tenths of a degree, so 450 gives a rotation of -45 about the
                // text origin. The Pop below removes the rotation so later records are not turned
                // with it.
                drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateRotateTransform(
                    -0.1 * typeface.EscapementAngle, 
                    origin.X, 
                    origin.Y));
                drawingStateManager.DrawingContext.DrawText(formattedString, origin);
                drawingStateManager.DrawingContext.Pop();
            }
        }
    }
}
