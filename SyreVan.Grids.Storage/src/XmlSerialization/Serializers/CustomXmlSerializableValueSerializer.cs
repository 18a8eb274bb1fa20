/*
 * Delegates both directions to the value's own ICustomXmlSerializable implementation and passes
 * the context through. Reading needs a public parameterless constructor on the stored type, and
 * the owning mapping writes the wrapper element.
 */
using System;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class CustomXmlSerializableValueSerializer : ICustomXmlValueWriter
	{
		readonly Type _type;

		public CustomXmlSerializableValueSerializer(Type type)
		{
			_type = type;
		}

		#region IPropertyWriter Members

		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			((ICustomXmlSerializable)value).WriteXml(writer, context);
		}

		#endregion

		#region IPropertyReader Members

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			var instance = (ICustomXmlSerializable)Activator.CreateInstance(_type);
			instance.ReadXml(reader, context);
			return instance;
		}

		#endregion
	}
}
