using System;
using System.IO;
using System.Text;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    /// <summary>
    /// Creates a logical font with the given characteristics and stores it in the
    /// DC's font table
    /// </summary>
    internal class ExtCreateFontRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, 
                                                   DrawingStateManager drawingStateManager)
        {
            //Font Index
            uint fontId = reader.ReadUInt32Truncated(drawingStateManager);

            //Height of the font. If 0, default is set. IF negative, the font mapper absolute values of the members Height.
            int height = reader.ReadInt32();

            //Width of the font                
            int width = reader.ReadInt32();

            //Font escapement
            //N.b. is in tenths of degrees.
            int escapement = reader.ReadInt32();

            reader.ReadIgnoredBytes(drawingStateManager, 4); //Ignored

            //Weight of font. 700=Bold
            PlatformFontWeight fontWeight = reader.ReadInt32() == 700 ? PlatformFontWeight.Bold : PlatformFontWeight.Normal;

            //Italic font
            PlatformFontStyle fontStyle = reader.ReadByte() == 1 ? PlatformFontStyle.Italic : PlatformFontStyle.Normal;

            //Undefined or ignored
            reader.ReadIgnoredBytes(drawingStateManager, 7);

            //Retrieves the typeface name of the font
            char[] fontFaceName = reader.ReadChars(32);

            //Creates typeface object. Remove null char.
            StringBuilder fontTypeface = new StringBuilder();
            foreach (char c in fontFaceName)
            {
                if (c != (char)0)
                {
                    fontTypeface.Append(c);
                }
            }

            PlatformTypeface typeface = PlatformFactory.CreateTypeface(fontTypeface.ToString(), fontStyle, fontWeight);

            MetafileTypeface metafileTypeface = new MetafileTypeface();
            metafileTypeface.Typeface = typeface;
            metafileTypeface.FontSize = Math.Abs(height);
            metafileTypeface.WidthScaling = 1;
            metafileTypeface.EscapementAngle = escapement;

            if (metafileTypeface.FontSize > 0 && width != 0)
            {
                if (typeface.TryGetAverageWidth(metafileTypeface.FontSize, out var averageWidth))
                {
                    metafileTypeface.WidthScaling = width / averageWidth;
                }
            }

            drawingStateManager.ObjectStore.Add(fontId, metafileTypeface, this);
        }
    }
}
