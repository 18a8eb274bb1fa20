/*
 * Maps a property to an XML attribute on its owner's element. A value writer created without an
 * element name writes the text between WriteStartAttribute and WriteEndAttribute.
 */
using System;
using System.Xml;
using System.Reflection;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class AttributePropertyMapping : PropertyMapping
	{
		public string AttributeName
		{
			get;
			private set;
		}

		public ICustomXmlWriter ValueWriter
		{
			get;
			private set;
		}

		public AttributePropertyMapping(PropertyInfo propertyInfo)
			: base(propertyInfo)
		{
			AttributeName = XmlSerializationUtility.GetAttributeName(propertyInfo);
			ValueWriter = XmlSerializationUtility.CreateValueWriter(propertyInfo.PropertyType, false, null);
		}

		protected override void WriteInternal(XmlWriter writer, object value, SerializationContext context)
		{
			// A null value writes no attribute at all, so on reading the property keeps whatever
			// the owner's constructor set.
			if (value == null)
				return;

			writer.WriteStartAttribute(AttributeName);
			ValueWriter.Write(writer, value, null, context);
			writer.WriteEndAttribute();
		}

		public override bool CanRead(XmlNodeType nodeType, string name)
		{
			// Matches only an attribute node with exactly this name; TypeMapping.ReadAttributes
			// positions the reader on each attribute before asking.
			return nodeType == XmlNodeType.Attribute && name == AttributeName;
		}

		protected override object ReadInternal(XmlReader reader, object parent, DeserializationContext context)
		{
			return ValueWriter.Read(reader, parent, null, context);
		}
	}
}
