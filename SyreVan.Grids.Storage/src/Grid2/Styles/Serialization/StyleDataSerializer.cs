/*
 * Wraps the style collection in a styledata element, leaving all reading and writing of the styles
 * to StyleCollectionSerializer.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Styles.Serialization
{
  internal class StyleDataSerializer : StorageSerializerBase<StyleData>
  {
    public override string ElementName => "styledata";

    protected override StyleData DeserializeInternal(XElement element)
    {
      return new StyleData
      {
        Styles = new StyleCollectionSerializer().Deserialize(element)
      };
    }

    protected override void SerializeInternal(StyleData value, XElement element)
    {
      // The styles child is swapped out whole rather than merged.
      element.ReplaceElement(new StyleCollectionSerializer().Serialize(value.Styles));
    }
  }
}
