/*
 * Adds XmlReader helpers that the serializers use to reach the root element and to capture an
 * element's content as an XNode.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.XmlSerialization;

public static class XmlReaderExtensions
{
    public static void ReadToFirstElement(this XmlReader reader, string elementName)
    {
        // A reader already on an element is not advanced; otherwise it reads until an element
        // appears, and that first element must carry the expected name.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();

            if (reader.ReadState == ReadState.Error)
                throw new Exception("XmlReader.ReadState.Error occured while trying to find " + elementName);
        }

        if (reader.Name != elementName)
            throw new InvalidOperationException(String.Format("Expected element named '{0}' but found element named '{1}'", elementName, reader.Name));
    }

    public static XNode ReadElementContentAsXNode(this XmlReader reader)
    {
        var rootAttributes = reader.XmlSpace == XmlSpace.Preserve ? " xml:space=\"preserve\"" : String.Empty;
        var rootXml = reader.ReadInnerXml();
        // Empty content becomes an empty XText. Otherwise the inner XML is wrapped in a Temp
        // element, keeping xml:space preserve, and only the first node of that content is
        // returned.
        return rootXml == String.Empty ? (XNode)new XText(rootXml) : XElement.Parse("<Temp" + rootAttributes + ">" + rootXml + "</Temp>").FirstNode;
    }
}
