/*
 * Defines an XML-serialized set of web browser extensions. Each extension carries site and name
 * attributes and a list of functions, and each function has name and description attributes. The
 * XmlArrayItem attributes set the element names for the list items. The Code file data is tagged
 * with XmlExternalFile under the name "code".
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.WebBrowser
{
    public class WebBrowserExtensions : SerializableBase<WebBrowserExtensions>
    {
        [XmlExternalFile("code")]
        public FileData Code {  get; set; }

        [XmlArray, XmlArrayItem("WebBrowserExtension", typeof(WebBrowserExtension))]
        public List<WebBrowserExtension> Extensions { get; set; } = new List<WebBrowserExtension>();
    }

    public class WebBrowserExtension : KeepsUnknownNodesBase
    {
        [XmlAttribute]
        public string Site {  get; set; }
        [XmlAttribute]
        public string Name {  get; set; }

        [XmlArray, XmlArrayItem("Function", typeof(WebBrowserFunction))]
        public List<WebBrowserFunction> Functions { get; set; } = new List<WebBrowserFunction>();
    }

    public class WebBrowserFunction : KeepsUnknownNodesBase
    {
        [XmlAttribute]
        public string Name {  get; set; }
        [XmlAttribute]
        public string Description {  get; set; }
    }
}
