/*
 * One replacement pair, with Text stored as an XML attribute and Replacement as the element's text
 * content.
 */
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class TextReplacement : KeepsUnknownNodesBase
    {
        [XmlAttribute]
        public string Text { get; set; }
        [XmlText]
        public string Replacement { get; set; }
    }
}
