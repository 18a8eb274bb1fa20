/*
 * Writes and reads the element for one item of a collection whose type is declared by one
 * [XmlArrayItem] attribute. ArrayPropertyMapping picks this serializer by the item's runtime type
 * when writing and by the element name when reading. A null item becomes an element marked
 * xsi:nil. A content-only value writer gets its wrapper element from here, while a writer that
 * emits its own element is handed the element name.
 */
using System;
using System.Linq;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class ArrayItemSerializer : IPropertyMapping, ICustomXmlWriter
	{
		readonly Type _type;
		readonly string _elementName;
		readonly ICustomXmlWriter _valueWriter;

		public ArrayItemSerializer(string elementName, Type type)
		{
			_type = type;
			_elementName = elementName;
			// Passing the element name lets a writer that emits its own element use the item's
			// element name.
			_valueWriter = XmlSerializationUtility.CreateValueWriter(type, true, _elementName);
		}

		#region IPropertyWriter Members

		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			// A null item still occupies a position, written as <name xsi:nil="true"/>, so reading
			// restores the null at the same index.
			if (value == null)
			{
				writer.WriteStartElement(_elementName);
				writer.WriteAttributeString("nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
				writer.WriteEndElement();
				return;
			}

			// Only a content-only writer needs the wrapper element here; any other writer has
			// already been given the element name and writes the element itself.
			if (_valueWriter is ICustomXmlValueWriter)
				writer.WriteStartElement(_elementName);

			_valueWriter.Write(writer, value, index, context);

			if (_valueWriter is ICustomXmlValueWriter)
				writer.WriteEndElement();
		}

		#endregion

		#region IPropertyReader Members

		public bool CanRead(XmlNodeType nodeType, string name)
		{
			return nodeType == XmlNodeType.Element && name == _elementName;
		}

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			// The nil check runs before dispatch, and ReadStartElement consumes the marked element
			// so the caller's loop moves on.
			if (reader.HasAttributes && reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true")
			{
				reader.ReadStartElement(_elementName);
				return null;
			}

			// Value writers that wrap their elements themselves should just read
			// from the started element
			if (!(_valueWriter is ICustomXmlValueWriter))
			{
				return _valueWriter.Read(reader, null, index, context);
			}
			else if (reader.IsEmptyElement)
			{
				reader.ReadStartElement(_elementName);
				return XmlSerializationUtility.CreateInstance(_type);
			}
			else
			{
				reader.ReadStartElement(_elementName);
				var value = _valueWriter.Read(reader, null, index, context);
				reader.ReadEndElement();
				return value;
			}
		}

		#endregion
	}

}
