/*
 * Reads and writes a colour collection as a "colours" element with one "colour" child per entry,
 * each holding the colour as an integer OLE value. A missing element reads back as an empty
 * collection. On write, the element's existing content is cleared first, so the children match the
 * collection exactly and in order.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Common;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    internal class ColorCollectionSerializer : StorageSerializerBase<ColorCollection>
    {
        public override string ElementName => "colours";

        protected override ColorCollection DeserializeInternal(XElement element)
        {
            var collection = new ColorCollection();
            if (element == null)
            {
                return collection;
            }

            foreach (var colourChild in element.Elements(XmlConstants.Color))
            {
                // int.Parse throws on any child whose text is not an integer, so one bad entry
                // fails the whole read.
                collection.Add(Color.FromOleColor(int.Parse(colourChild.Value)));
            }

            return collection;
        }

        protected override void SerializeInternal(ColorCollection value, XElement element)
        {
            // Clears all child nodes but keeps the element's attributes, so earlier colours are
            // not written twice.
            element.ReplaceNodes(string.Empty);
            
            foreach (var target in value)
            {
                element.Add(new XElement(XmlConstants.Color, target.ToOleColor()));
            }
        }

        private static class XmlConstants
        {
            public const string Color = "colour";
        }
    }
}
