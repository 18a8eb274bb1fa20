/*
 * A custom writer that also reports whether it can read a node of a given type and name.
 */
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
    internal interface IPropertyMapping : ICustomXmlWriter
    {        
        bool CanRead(XmlNodeType nodeType, string name);
    }
}
