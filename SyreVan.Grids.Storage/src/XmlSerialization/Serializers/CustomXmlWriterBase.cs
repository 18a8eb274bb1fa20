/*
 * Base for value writers that emit their own element, optionally declaring the xsi prefix on a
 * root element. Read handles an element marked xsi:nil. It then lets a subclass turn the
 * attributes into intermediate data through ReadAttributes, and hands that data to the subclass's
 * ReadElement with the reader back on the element.
 */
using System.Linq;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	public abstract class CustomXmlWriterBase : ICustomXmlWriter
	{
		readonly string _elementName;
		readonly bool _isRootElement;

		public CustomXmlWriterBase(string elementName, bool isRootElement)
		{
			_elementName = elementName;
			_isRootElement = isRootElement;
		}

		protected abstract void WriteValue(XmlWriter writer, object value, int? index, SerializationContext context);
		
		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			writer.WriteStartElement(_elementName);
			// The xsi prefix is declared once on the root, so descendant nil attributes written
			// with that namespace can reuse it.
			if (_isRootElement)
				writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
			WriteValue(writer, value, index, context);
			writer.WriteEndElement();
		}

		public abstract object ReadElement(XmlReader reader, object parent, int? index, DeserializationContext context, object attributeData);

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			object attributeData = null;
			if (reader.HasAttributes)
			{
				// A nil element is skipped whole, including any content, and reads as null without
				// calling ReadElement.
				if (reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true")
				{
					reader.MoveToElement();
					reader.Skip();
					return null;
				}

				reader.MoveToFirstAttribute();
				// Ignore the XML Schema Instance attribute on the root element
				if (_isRootElement && reader.GetAttribute(0) == "http://www.w3.org/2001/XMLSchema-instance")
				{
					// If the namespace declaration is the only attribute, then just ignore it
					if (reader.MoveToNextAttribute())
						attributeData = ReadAttributes(reader, context);
				}
				else
				{
					attributeData = ReadAttributes(reader, context);
				}

				// Returning to the element lets ReadElement test IsEmptyElement and call
				// ReadStartElement.
				reader.MoveToElement();
			}

			return ReadElement(reader, parent, index, context, attributeData);
		}

		public virtual object ReadAttributes(XmlReader reader, DeserializationContext context)
		{
			// Do nothing by default
			return null;
		}
	}
}
