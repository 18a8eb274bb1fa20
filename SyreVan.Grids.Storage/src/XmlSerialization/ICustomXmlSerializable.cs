/*
 * Lets a type read and write its own XML, with a context object passed in each direction.
 */
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization
{
    public interface ICustomXmlSerializable
    {
        void ReadXml(XmlReader reader, DeserializationContext context);
        void WriteXml(XmlWriter writer, SerializationContext context);
    }
}
