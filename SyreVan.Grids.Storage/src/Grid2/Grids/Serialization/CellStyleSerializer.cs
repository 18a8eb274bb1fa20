/*
 * Maps a cell's style element to a CellStyle and back. CreateIfNull is false, and
 * DeserializeInternal returns null for a missing element. As a result, CellSerializer assigns a
 * null Style to a cell that has no style element. Colours are read and written in OLE colour form,
 * and each of the four colours defaults to transparent when read.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Styles;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class CellStyleSerializer : StorageSerializerBase<CellStyle>
    {
        public override string ElementName
        {
            get { return CellStyleSerializer.XmlConstants.Style; }
        }

        protected override bool CreateIfNull
        {
            get { return false; }
        }

        protected override CellStyle DeserializeInternal(XElement element)
        {
            // A missing style element yields null rather than a default style.
            if (element == null) return null;
            var style = new CellStyle();
            style.BackColour = element.GetElementOleColorValue(CellStyleSerializer.XmlConstants.BackColour1, Colors.Transparent);
            style.BackColour2 = element.GetElementOleColorValue(CellStyleSerializer.XmlConstants.BackColour2, Colors.Transparent);
            style.BorderColour = element.GetElementOleColorValue(CellStyleSerializer.XmlConstants.BorderColour, Colors.Transparent);
            style.FontColour = element.GetElementOleColorValue(CellStyleSerializer.XmlConstants.FontColour, Colors.Transparent);
            // The fallback is the FontName a new CellStyle starts with, so a missing fontname
            // keeps the constructor's value.
            style.FontName = element.GetElementStringValue(CellStyleSerializer.XmlConstants.FontName, style.FontName);
            // A missing fontsize reads as 12 and a missing picturesize as 80. These are read
            // defaults only, because the write path always passes the current value.
            style.FontSize = element.GetElementDoubleValue(CellStyleSerializer.XmlConstants.FontSize, 12);
            // FontBold and FontItalic use the overload that takes no explicit default.
            style.FontBold = element.GetElementBoolValue(CellStyleSerializer.XmlConstants.FontBold);
            style.FontItalic = element.GetElementBoolValue(CellStyleSerializer.XmlConstants.FontItalic);
            style.PictureSize = element.GetElementDoubleValue(CellStyleSerializer.XmlConstants.PictureSize, 80);
            // A missing backgroundshape reads as RoundedRectangle.
            style.BackgroundShape = element.GetElementEnumValue(CellStyleSerializer.XmlConstants.BackgroundShape, CellBackgroundShape.RoundedRectangle);                                                 
            return style;
        }

        protected override void SerializeInternal(CellStyle value, XElement element)
        {
            // All properties except FontName pass the flag false, unlike CellSerializer's optional
            // fields, which pass null for their defaults.
            element.ReplaceElementOleColorValue(CellStyleSerializer.XmlConstants.BackColour1, value.BackColour, false);
            element.ReplaceElementOleColorValue(CellStyleSerializer.XmlConstants.BackColour2, value.BackColour2, false);
            element.ReplaceElementOleColorValue(CellStyleSerializer.XmlConstants.BorderColour, value.BorderColour, false);
            element.ReplaceElementOleColorValue(CellStyleSerializer.XmlConstants.FontColour, value.FontColour, false);
            // FontName uses the overload that takes no flag.
            element.ReplaceElementValue(CellStyleSerializer.XmlConstants.FontName, value.FontName);
            element.ReplaceElementValue(CellStyleSerializer.XmlConstants.FontSize, value.FontSize, false);
            element.ReplaceElementValue(CellStyleSerializer.XmlConstants.FontBold, value.FontBold, false);
            element.ReplaceElementValue(CellStyleSerializer.XmlConstants.FontItalic, value.FontItalic, false);
            element.ReplaceElementValue(CellStyleSerializer.XmlConstants.PictureSize, value.PictureSize, false);
            element.ReplaceElementValue(CellStyleSerializer.XmlConstants.BackgroundShape, value.BackgroundShape, false);                                  
        }

        private static class XmlConstants
        {
            public const string Style = "style";
            public const string BackColour1 = "backcolour";
            public const string BackColour2 = "backcolour2";
            public const string BorderColour = "bordercolour";
            public const string FontColour = "fontcolour";
            public const string FontName = "fontname";
            public const string FontSize = "fontsize";
            public const string FontBold = "fontbold";
            public const string FontItalic = "fontitalic";
            public const string PictureSize = "picturesize";
            public const string BackgroundShape = "backgroundshape";                        
        }
    }
}
