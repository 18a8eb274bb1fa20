/*
 * Draws a single-byte text record. It reads the origin, the byte count and the options, skips the
 * optional rectangle, reads and word-aligns the string, and decodes it as ASCII. DrawText then
 * formats the string with the selected font and text colour, aligns it, and draws it, rotated when
 * the font has an escapement.
 */
using System.IO;
using System.Text;

using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Draws text using the coordinates specified and a font type given
    /// </summary>
    internal class ExtTextOutRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, 
                                            DrawingStateManager drawingStateManager)
        {   
            // The record stores y before x.
            short yStartPos = reader.ReadInt16();
            short xStartPos = reader.ReadInt16();

            Point origin = new Point(xStartPos, yStartPos);

            //Read number of characters in string
            short noCharsInString = reader.ReadInt16();

            // Bit 0x0002 (ETO_OPAQUE) or bit 0x0004 (ETO_CLIPPED) means four 16-bit values come
            // before the string.
            ushort fuOptions = reader.ReadUInt16();
            if ((fuOptions & 0x0006) != 0)
                reader.ReadBytes(8); // ETO_OPAQUE or ETO_CLIPPED: the rectangle before the text

            //Read the array of string chars.
            byte[] stringAsByteArray = reader.ReadBytes(noCharsInString);
            // The record holds 16-bit words, so a count of 5 reads 5 bytes and then 1 pad byte.
            if ((noCharsInString % 2) != 0)
            {
                //Words are 2 bytes long. Word align.
                reader.ReadByte();
            }

            short[] widths = new short[noCharsInString];

            // Each byte becomes one character, which assumes single-byte text.
            string outputString = Encoding.ASCII.GetString(stringAsByteArray);

            DrawText(drawingStateManager, outputString, origin);
        }

        void DrawText(DrawingStateManager drawingStateManager, string textStr, Point origin)
        {
            MetafileTypeface typeface = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafileTypeface>(this);
            PlatformSolidColorBrush textBrush = PlatformFactory.CreateSolidColorBrush(drawingStateManager.DrawingState.GetTextColor(), false);

            // A font size of zero or less falls back to 10, so text still shows when no usable
            // size was set.
            if(typeface.FontSize <= 0){
                typeface.FontSize = 10;
            }

            PlatformFormattedText text = PlatformFactory.CreateFormattedText(
                textStr,
                System.Globalization.CultureInfo.CurrentCulture,
                PlatformFlowDirection.LeftToRight,
                typeface.Typeface,
                typeface.FontSize,
                textBrush);

            // Horizontal alignment goes into the formatted text and vertical alignment moves the
            // origin; both use the current drawing state's alignment.
            text = TextUtil.GetTextAlignment(text, drawingStateManager.DrawingState.GetTextAlignment());
            origin = TextUtil.GetTextVAlignment(origin, text, drawingStateManager.DrawingState.GetTextAlignment());

            if (typeface.EscapementAngle == 0)
            {
                drawingStateManager.DrawingContext.DrawText(text, origin);
            }
            else
            {
                // Escapement is in tenths of a degree: 900 rotates by -90 about the origin. The
                // matching Pop keeps the rotation off later records.
                drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateRotateTransform(-0.1 * typeface.EscapementAngle,
                                                                                                origin.X, 
                                                                                                origin.Y));

                drawingStateManager.DrawingContext.DrawText(text, origin);

                drawingStateManager.DrawingContext.Pop();
            }
        }
    }
}
