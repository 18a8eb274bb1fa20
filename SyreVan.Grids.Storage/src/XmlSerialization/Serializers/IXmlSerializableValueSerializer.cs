/*
 * Adapts a type implementing the standard IXmlSerializable to the content-only writer shape. The
 * owning mapping writes the wrapper element, no context is passed, and reading needs a
 * parameterless constructor.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class IXmlSerializableValueSerializer : SimpleValueSerializerBase
	{
		readonly Type _type;

		public IXmlSerializableValueSerializer(Type type)
		{
			_type = type;
		}

		protected override void WriteInternal(XmlWriter writer, object value)
		{
			((IXmlSerializable)value).WriteXml(writer);
		}

		protected override object ReadInternal(XmlReader reader)
		{
			var instance = (IXmlSerializable)Activator.CreateInstance(_type);
			instance.ReadXml(reader);
			return instance;
		}
	}
}
