using System;
using System.IO;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Drawing;
using System.Text;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
	internal class CreateFontRecord: RecordBase
	{
		internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
		{
			Int16 height = reader.ReadInt16();
            Int16 width = reader.ReadInt16();
			Int16 escapement = reader.ReadInt16();

			reader.ReadInt16(); // LOGFONT.lfOrientation(!)

			PlatformFontWeight weight = reader.ReadInt16() == 700 ? PlatformFontWeight.Bold : PlatformFontWeight.Normal;
			reader.ReadBoolean(); // italic
			reader.ReadBoolean(); // underline
			reader.ReadBoolean(); // strikeout

			reader.ReadByte();  // charset
			reader.ReadByte();  // precision
			reader.ReadByte();  // clipping
			reader.ReadByte();  // quality
			reader.ReadByte();  // (pitch and family)

			var name = new List<byte>();
			byte temp;
			while ((temp = reader.ReadByte()) != 0x00)
			{
				name.Add(temp);
			}

            var metafileTypeface = new MetafileTypeface();
			metafileTypeface.Typeface = PlatformFactory.CreateTypeface(Encoding.Default.GetString(name.ToArray()), PlatformFontStyle.Normal, weight);
		    metafileTypeface.FontSize = System.Math.Abs(height);
		    metafileTypeface.WidthScaling = 1.0;
            metafileTypeface.EscapementAngle = escapement;

            //Only get the average width (and hence charScale) if there's actually a font size, and we can
		    //get the average width from the typeface
		    double averageWidth;
            if (metafileTypeface.FontSize > 0 && width != 0 && metafileTypeface.Typeface.TryGetAverageWidth(metafileTypeface.FontSize, out averageWidth))
		        metafileTypeface.WidthScaling = (width / averageWidth);

			drawingStateManager.ObjectStore.Add(null, metafileTypeface, this);
		}
	}
}
