/*
 * Maps the cells element to a CellCollection and back. Each cell element goes to a fresh
 * CellSerializer that shares this instance's data serializer and licence key, so pictures load and
 * save the same way for every cell.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class CellCollectionSerializer : StorageSerializerBase<CellCollection>
    {
        private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;
        private readonly string _licenceKey;
        public override string ElementName
        {
            get { return "cells"; }
        }

        public CellCollectionSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string licenceKey)
        {
            _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
            _licenceKey = licenceKey;
        }

        protected override CellCollection DeserializeInternal(XElement element)
        {
            var collection = new CellCollection();
            // Only direct cell children are read; any other child elements are ignored.
            foreach (var node in element.Elements(XmlConstants.Cell))
            {
                collection.Add(new CellSerializer(_localStorageSaveableDataSerializer,_licenceKey).DeserializeDirect(node));
            }
            return collection;
        }

        protected override void SerializeInternal(CellCollection value, XElement element)
        {
            // Existing children are replaced first, so serialising into an element that already
            // holds cells does not keep the old ones. The collection's order becomes document
            // order.
            element.ReplaceNodes(string.Empty);
            foreach (var cell in value)
            {
                element.Add(new CellSerializer(_localStorageSaveableDataSerializer,_licenceKey).Serialize(cell));
            }
        }

        private static class XmlConstants
        {
            public const string Cell = "cell";
        }
    }
}
