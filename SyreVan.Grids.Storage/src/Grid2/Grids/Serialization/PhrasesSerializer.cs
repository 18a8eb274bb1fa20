/*
 * Stores phrases as numbered child elements "phrase1" to "phrase99" under a "phrases" element.
 * Reading collects each non-empty one into Items keyed by its number. Writing first removes all 99
 * possible phrase elements, then writes one element per item.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class PhrasesSerializer : StorageSerializerBase<Phrases>
    {
        public override string ElementName => "phrases";

        protected override Phrases DeserializeInternal(XElement element)
        {
            var phrases = new Phrases();

            // Numbers run from 1 to 99; missing or empty phrases leave gaps in the keys rather
            // than shifting later ones down.
            for (var i = 1; i < 100; i++)
            {
                var phrase = element.GetElementStringValue(XmlConstants.PhrasePrefix + i.ToString(), string.Empty);
                if (!string.IsNullOrEmpty(phrase))
                {
                    phrases.Items.Add(i, phrase);
                }
            }

            return phrases;
        }

        protected override void SerializeInternal(Phrases value, XElement element)
        {
            // Remove all phrases, whether they exist or not
            for (var i = 1; i < 100; i++)
            {
                var phraseElement = element.Element(XmlConstants.PhrasePrefix + i.ToString());
                if (phraseElement != null)
                {
                    phraseElement.Remove();
                }
            }

            foreach (var item in value.Items)
            {
                // Each key becomes the element name suffix, e.g. key 5 writes "phrase5".
                element.ReplaceElementValue(XmlConstants.PhrasePrefix + item.Key.ToString(), item.Value);
            }
        }

        private static class XmlConstants
        {
            public const string PhrasePrefix = "phrase";
        }
    }
}
