/*
 * Writes or reads one value, given an optional index, the parent object when reading, and the
 * serialisation context.
 */
using System.Xml;
namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
    public interface ICustomXmlWriter
    {
        void Write(XmlWriter writer, object value, int? index, SerializationContext context);
        object Read(XmlReader reader, object parent, int? index, DeserializationContext context);
    }    
}
