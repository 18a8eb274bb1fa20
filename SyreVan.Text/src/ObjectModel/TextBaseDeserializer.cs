/*
 * Parses an XML string with XmlReader, creates the registered node type named by the root element,
 * and lets its ReadXml fill the subtree recursively.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SyreVan.Text.ObjectModel
{
    /// <summary>Reads back a text base written by <c>SerializationHelper.Serialize</c>.</summary>
    public static class TextBaseDeserializer
    {
        public static TextBase Deserialize(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                // Blank input returns null, and so does a root element with an unregistered name.
                return null;
            }
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                // This moves past the XML declaration and whitespace to the root element.
                reader.MoveToContent();
                var textBase = TextBase.CreateForElement(reader.LocalName);
                if (textBase != null)
                {
                    ((IXmlSerializable)textBase).ReadXml(reader);
                }
                return textBase;
            }
        }
    }
}
