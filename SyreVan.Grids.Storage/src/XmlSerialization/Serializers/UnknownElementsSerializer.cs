using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	/// <summary>
	/// Keeps child elements that no mapping claims on an IKeepsUnknownNodes object as XElement
	/// trees, and writes them back unchanged.
	/// </summary>
	class UnknownElementsSerializer : IPropertyMapping, ICustomXmlWriter
	{
		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			IKeepsUnknownNodes keepsUnknown = (IKeepsUnknownNodes)value;
			if (keepsUnknown.UnknownElements == null)
				return;

			foreach (var elem in keepsUnknown.UnknownElements)
			{
				elem.WriteTo(writer);
			}
		}

		public bool CanRead(XmlNodeType nodeType, string name)
		{
			// Accepts every element, so it is added after all named mappings.
			return nodeType == XmlNodeType.Element;
		}

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			IKeepsUnknownNodes keepsUnknown = (IKeepsUnknownNodes)parent;
			if (keepsUnknown.UnknownElements == null)
				keepsUnknown.UnknownElements = new List<XElement>();

            // ReadOuterXml consumes the whole element with its children and leaves the reader on
            // the next node, which lets the caller's read loop advance.
            var element = XElement.Parse(reader.ReadOuterXml());
            keepsUnknown.UnknownElements.Add(element);
			return null;
		}
	}
}
