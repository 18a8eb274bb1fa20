/*
 * Holds XML elements and attributes that map to no other member, so they can be written back out.
 * Attributes on interface members are not inherited, so implementing classes must repeat them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.XmlSerialization
{
    public interface IKeepsUnknownNodes
    {
        [XmlAnyElement]
        List<XElement> UnknownElements { get; set; }
        [XmlAnyAttribute]
        List<XAttribute> UnknownAttributes { get; set; }
    }
}
