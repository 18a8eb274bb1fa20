/*
 * Serialises an attachment as the file name in its element text. Writing registers the file with
 * the context as an external file and writes FileName. Reading takes the current text, steps past
 * it when it is non-empty, and asks the context to load that file.
 */
using System.Xml;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.MessageCaches
{
    public class MessageAttachment : ICustomXmlSerializable
    {
        public FileData File { get; set; }

        void ICustomXmlSerializable.ReadXml(XmlReader reader, DeserializationContext context)
        {
            var value = reader.Value;
            if (!string.IsNullOrEmpty(value))
            {
                reader.Read();
            }
            File = context.LoadExternalFile(value);
        }

        void ICustomXmlSerializable.WriteXml(XmlWriter writer, SerializationContext context)
        {
            if (File != null)
            {
                context.AddExternalFile(File);
                writer.WriteValue(File.FileName);
            }
        }
    }
}
