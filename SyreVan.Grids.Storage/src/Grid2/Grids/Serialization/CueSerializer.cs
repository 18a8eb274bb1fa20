/*
 * Maps a cue element: an optional id attribute, with the element's text as the cue text.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class CueSerializer : StorageSerializerBase<Cue>
    {

        public override string ElementName
        {
            get { return "cue"; }
        }

        protected override Cue DeserializeInternal(XElement element)
        {
            return new Cue
            {
                Id =
                    element.GetAttributeStringValue(CueSerializer.XmlConstants.Id,
                        null),
                Text = element.Value
            };
        }

        protected override void SerializeInternal(Cue value, XElement element)
        {
            // XLinq's SetAttributeValue removes the attribute when the value is null, so a cue
            // without an id is written without one.
            element.SetAttributeValue(CueSerializer.XmlConstants.Id, value.Id);
            // Null text is written as empty content and reads back as an empty string, not null.
            element.Value = value.Text ?? string.Empty;
        }

        private static class XmlConstants
        {
            public const string Id = "id";
        }
    }
}
