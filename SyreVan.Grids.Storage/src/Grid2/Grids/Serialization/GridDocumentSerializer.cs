/*
 * Bridges the sensorygrid root element and GridDocument. On read, the whole root element is passed
 * to GridSerializer; on write, GridSerializer's output replaces the matching child element. The
 * data serializer is handed to every GridSerializer it creates.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class GridDocumentSerializer : StorageSerializerBase<GridDocument>
    {
        private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;
        public override string ElementName
        {
            get { return "sensorygrid"; }
        }

        public GridDocumentSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer)
        {
            _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
        }

        protected override GridDocument DeserializeInternal(XElement element)
        {
            // The root element itself is passed in, so GridSerializer looks for its grid data
            // among the children of sensorygrid.
            return new GridDocument { Grid = new GridSerializer(_localStorageSaveableDataSerializer).Deserialize(element) };
        }
        
        protected override void SerializeInternal(GridDocument value, XElement element)
        {
            // ReplaceElement takes the element GridSerializer produced, so writing into an
            // existing root swaps that element instead of adding a second one.
            element.ReplaceElement(new GridSerializer(_localStorageSaveableDataSerializer).Serialize(value.Grid));
        }
    }
}
