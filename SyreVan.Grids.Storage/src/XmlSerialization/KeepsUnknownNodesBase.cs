/*
 * Holds leftover XML elements and attributes for IKeepsUnknownNodes; XmlIgnore makes
 * GetSerializationType treat both as not serialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.XmlSerialization;

public abstract class KeepsUnknownNodesBase : IKeepsUnknownNodes
{
    [XmlIgnore]
    public List<XElement> UnknownElements { get; set; }

    [XmlIgnore]
    public List<XAttribute> UnknownAttributes { get; set; }
}
