/*
 * Pairs a scan-block number with its audio description, keeping unknown XML nodes through the base
 * class. The collection is a plain list of such pairs that also keeps the XML element it was read
 * from, through an explicit interface property.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class ScanBlockAudioDescription : KeepsUnknownNodesBase, IHasAudioDescription
    {
        public int ScanBlock { get; set; }
        public string AudioDescription { get; set; }
        public ScanBlockAudioDescription()
        { }
    }

    public class ScanBlockAudioDescriptionCollection : List<ScanBlockAudioDescription>, IStorageSerializable
    {
        public ScanBlockAudioDescriptionCollection(IEnumerable<ScanBlockAudioDescription> audioDescriptions)
            : base(audioDescriptions)
        { }
        public ScanBlockAudioDescriptionCollection() { }

        #region IOnDeserializedHandler Members
        XElement IStorageSerializable.OriginalElement { get; set; }
        #endregion
    }
}
