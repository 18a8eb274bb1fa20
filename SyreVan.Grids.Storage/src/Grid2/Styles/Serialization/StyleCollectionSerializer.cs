/*
 * Converts the list of grid set styles to and from a styles element with one style child each,
 * handing every item to GridSetStyleSerializer.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Styles.Serialization
{
  internal class StyleCollectionSerializer : StorageSerializerBase<GridSetStyleCollection>
  {
    private static class XmlConstants
    {
      public const string Style = "style";
    }

    public override string ElementName => "styles";

    protected override GridSetStyleCollection DeserializeInternal(XElement element)
    {
      var result = new GridSetStyleCollection();
      // A null element gives an empty collection, never null.
      if (element == null)
      {
        return result;
      }

      foreach (var styleElement in element.Elements(XmlConstants.Style))
      {
        result.Add(new GridSetStyleSerializer().DeserializeDirect(styleElement));
      }

      return result;
    }

    protected override void SerializeInternal(GridSetStyleCollection value, XElement element)
    {
      // First replace nodes so we don't need to handle updating existing ones
      element.ReplaceNodes(string.Empty);

      // Styles are written in list order after the old children are cleared, so removed styles
      // disappear from the element.
      foreach (var style in value)
      {
        element.Add(new GridSetStyleSerializer().Serialize(style));
      }
    }
  }
}
