/*
 * Maps the auditory element to a CueCollection of cue children and back, using one CueSerializer
 * per cue.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class CueCollectionSerializer : StorageSerializerBase<CueCollection>
    {
        public override string ElementName
        {
            get { return "auditory"; }
        }

        protected override CueCollection DeserializeInternal(XElement element)
        {
            var collection = new CueCollection();
            // Only direct cue children are read; anything else is ignored.
            foreach (var cueElement in element.Elements(CueCollectionSerializer.XmlConstants.Cue))
            {
                collection.Add(new CueSerializer().DeserializeDirect(cueElement));
            }
            return collection;
        }

        protected override void SerializeInternal(CueCollection value, XElement element)
        {
            // Existing content is replaced first, so old cues do not remain beside the new ones.
            element.ReplaceNodes(string.Empty);
            foreach (var cue in value)
            {
                element.Add(new CueSerializer().Serialize(cue));
            }
        }

        private static class XmlConstants
        {
            public const string Cue = "cue";
        }
    }
}
