/*
 * Maps a property to a child element named after it. Content-only value writers are wrapped in
 * that element here. Writers that emit their own element receive the name and are called directly.
 * A null value is written as an empty element marked xsi:nil, and reading turns that back into
 * null.
 */
using System.Linq;
using System.Xml;
using System.Reflection;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class ElementPropertyMapping : PropertyMapping
	{
		readonly string _elementName;
		readonly ICustomXmlWriter _valueWriter;

		public ElementPropertyMapping(PropertyInfo propertyInfo)
			: base(propertyInfo)
		{
			_elementName = XmlSerializationUtility.GetElementName(propertyInfo);
			_valueWriter = CreateValueWriter(propertyInfo);
		}

		ICustomXmlWriter CreateValueWriter(PropertyInfo propertyInfo)
		{
			return XmlSerializationUtility.CreateValueWriter(propertyInfo.PropertyType, true, _elementName);
		}

		protected override void WriteInternal(XmlWriter writer, object value, SerializationContext context)
		{
			// For example, a null string property becomes <Name xsi:nil="true"/>, and a non-null
			// content-only value becomes <Name>text</Name>. A value whose writer emits its own
			// element is not wrapped.
			bool isProperElement = _valueWriter is ICustomXmlValueWriter || value == null;

			if (isProperElement)
				writer.WriteStartElement(_elementName);

			if (value == null)
				writer.WriteAttributeString("nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
			else
				_valueWriter.Write(writer, value, null, context);

			if (isProperElement)
				writer.WriteEndElement();
		}

		public override bool CanRead(XmlNodeType nodeType, string name)
		{
			return nodeType == XmlNodeType.Element && name == _elementName;
		}

		protected override object ReadInternal(XmlReader reader, object parent, DeserializationContext context)
		{
			// Value writers that wrap their elements themselves should just read
			// from the start element.
			if (!(_valueWriter is ICustomXmlValueWriter))
			{
				// These writers handle nil and empty elements themselves, for example
				// CustomXmlWriterBase.Read.
				return _valueWriter.Read(reader, parent, null, context);
			}
			else if (reader.IsEmptyElement)
			{
				// The nil flag is read while the reader still sits on the element, because
				// ReadStartElement moves past it.
				bool isNull = reader.HasAttributes && reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true";
				reader.ReadStartElement(_elementName);
				if (isNull)
					return null;
				else
					return XmlSerializationUtility.CreateInstance(PropertyInfo.PropertyType);
			}
			else
			{
				reader.ReadStartElement(_elementName);
				var value = _valueWriter.Read(reader, parent, null, context);
				reader.ReadEndElement();
				return value;
			}
		}
	}
}
