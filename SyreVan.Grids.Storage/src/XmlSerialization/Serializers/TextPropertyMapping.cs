/*
 * Maps a property to the owner element's own text content, with no element of its own.
 */
using System.Xml;
using System.Reflection;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class TextPropertyMapping : PropertyMapping
	{
		public ICustomXmlWriter ValueWriter
		{
			get;
			private set;
		}

		public TextPropertyMapping(PropertyInfo propertyInfo)
			: base(propertyInfo)
		{
			ValueWriter = XmlSerializationUtility.CreateValueWriter(propertyInfo.PropertyType, true, null);
		}

		protected override void WriteInternal(XmlWriter writer, object value, SerializationContext context)
		{
			if (value == null)
				return;

			ValueWriter.Write(writer, value, null, context);
		}

		public override bool CanRead(XmlNodeType nodeType, string name)
		{
			// Any text or CDATA node matches regardless of name. With TypeMapping's first-match
			// search, only the first such mapping on a type is ever used.
			return nodeType == XmlNodeType.CDATA || nodeType == XmlNodeType.Text;
		}

		protected override object ReadInternal(XmlReader reader, object parent, DeserializationContext context)
		{
			return ValueWriter.Read(reader, parent, null, context);
		}
	}
}
