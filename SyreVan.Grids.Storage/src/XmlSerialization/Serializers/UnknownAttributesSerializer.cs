/*
 * Keeps attributes that no property mapping claims on an IKeepsUnknownNodes object. Reading stores
 * them as XAttribute objects, and writing replays them with their local names and namespaces.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using XAttribute = System.Xml.Linq.XAttribute;
using XName = System.Xml.Linq.XName;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class UnknownAttributesSerializer : IPropertyMapping, ICustomXmlWriter
	{
		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			IKeepsUnknownNodes keepsUnknown = (IKeepsUnknownNodes)value;
			// A null list means nothing was collected, so nothing is written.
			if (keepsUnknown.UnknownAttributes == null)
				return;

			foreach (XAttribute attr in keepsUnknown.UnknownAttributes)
			{
				writer.WriteStartAttribute(attr.Name.LocalName, attr.Name.NamespaceName);
				writer.WriteValue(attr.Value);
				writer.WriteEndAttribute();
			}
		}

		public bool CanRead(XmlNodeType nodeType, string name)
		{
			// Accepts every attribute, so TypeMapping adds it after the named attribute mappings.
			return nodeType == XmlNodeType.Attribute;
		}

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			IKeepsUnknownNodes keepsUnknown = (IKeepsUnknownNodes)parent;
			if (keepsUnknown.UnknownAttributes == null)
				keepsUnknown.UnknownAttributes = new List<XAttribute>();

			// An unprefixed attribute whose local name is XmlnsPrefix is named without the
			// namespace URI that the reader reports for it.
			XName name = reader.LocalName == XmlSerializationConstants.XmlnsPrefix && reader.Prefix.Length == 0
				? XName.Get(XmlSerializationConstants.XmlnsPrefix)
				: XName.Get(reader.LocalName, reader.NamespaceURI);
			// ReadAttributeValue moves onto the attribute's text node so that reader.Value holds
			// the attribute's value.
			reader.ReadAttributeValue();
			XAttribute attr = new XAttribute(name, reader.Value);
			keepsUnknown.UnknownAttributes.Add(attr);
			return null;
		}
	}
}
