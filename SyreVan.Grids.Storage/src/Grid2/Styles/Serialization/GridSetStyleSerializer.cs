/*
 * Reads and writes one named style as a style element: id and ignore flag as attributes, colours,
 * font settings, picture size and background shape as child elements. Every child has a fixed
 * default on read, so a style element with no children still yields a complete GridSetStyle.
 */
using System.Xml.Linq;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Styles.Serialization
{
  internal class GridSetStyleSerializer : StorageSerializerBase<GridSetStyle>
  {
    private static class XmlConstants
    {
      public const string Id = "id";
      public const string Ignore = "ignore";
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

    public override string ElementName => "style";

    protected override GridSetStyle DeserializeInternal(XElement element)
    {
      // A null element gives a null style, unlike StyleCollectionSerializer, which returns an
      // empty collection for null.
      if (element == null)
      {
        return null;
      }

      var result = new GridSetStyle();

      if (element.Attribute(XmlConstants.Id) != null)
      {
        result.Id = element.Attribute(XmlConstants.Id).Value;
      }

      // When the ignore attribute is absent, Ignore keeps whatever value a new GridSetStyle has.
      if (element.Attribute(XmlConstants.Ignore) != null)
      {
        result.Ignore = element.GetAttributeBoolValue(XmlConstants.Ignore, false);
      }

      // Defaults on read are all four colours white, font name empty, size 12, bold and italic
      // off, picture size 80 and a rounded rectangle; a style with only a fontsize child of 14
      // reads as white, regular, size 14.
      result.BackColour = element.GetElementOleColorValue(XmlConstants.BackColour1, Colors.White);
      result.BackColour2 = element.GetElementOleColorValue(XmlConstants.BackColour2, Colors.White);
      result.BorderColour = element.GetElementOleColorValue(XmlConstants.BorderColour, Colors.White);
      result.FontColour = element.GetElementOleColorValue(XmlConstants.FontColour, Colors.White);
      result.FontName = element.GetElementStringValue(XmlConstants.FontName, string.Empty);
      result.FontSize = element.GetElementDoubleValue(XmlConstants.FontSize, 12);
      result.FontBold = element.GetElementBoolValue(XmlConstants.FontBold, false);
      result.FontItalic = element.GetElementBoolValue(XmlConstants.FontItalic, false);
      result.PictureSize = element.GetElementDoubleValue(XmlConstants.PictureSize, 80);
      result.BackgroundShape = element.GetElementEnumValue(XmlConstants.BackgroundShape, CellBackgroundShape.RoundedRectangle);

      return result;
    }

    protected override void SerializeInternal(GridSetStyle value, XElement element)
    {
      // SetAttributeValue removes the id attribute when Id is null, so an unnamed style writes no
      // id.
      element.SetAttributeValue(XmlConstants.Id, value.Id);

      // The ignore attribute exists only when true; writing false and reading back gives the
      // GridSetStyle default rather than an explicit false.
      if (value.Ignore)
      {
        element.ReplaceAttributeValue(XmlConstants.Ignore, value.Ignore);
      }
      else
      {
        element.RemoveAttribute(XmlConstants.Ignore);
      }

      // Colours are written in the OLE colour form that GetElementOleColorValue reads back.
      element.ReplaceElementOleColorValue(XmlConstants.BackColour1, value.BackColour, false);
      element.ReplaceElementOleColorValue(XmlConstants.BackColour2, value.BackColour2, false);
      element.ReplaceElementOleColorValue(XmlConstants.BorderColour, value.BorderColour, false);
      element.ReplaceElementOleColorValue(XmlConstants.FontColour, value.FontColour, false);
      element.ReplaceElementValue(XmlConstants.FontName, value.FontName);
      element.ReplaceElementValue(XmlConstants.FontSize, value.FontSize, false);
      element.ReplaceElementValue(XmlConstants.FontBold, value.FontBold, false);
      element.ReplaceElementValue(XmlConstants.FontItalic, value.FontItalic, false);
      element.ReplaceElementValue(XmlConstants.PictureSize, value.PictureSize, false);
      element.ReplaceElementValue(XmlConstants.BackgroundShape, value.BackgroundShape, false);
    }
  }
}
