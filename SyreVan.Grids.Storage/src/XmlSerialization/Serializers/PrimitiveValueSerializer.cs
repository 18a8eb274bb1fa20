/*
 * Writes any other value through XmlWriter.WriteValue and reads it back with ReadContentAs for the
 * stored type. A null value writes nothing.
 */
using System;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class PrimitiveValueSerializer : SimpleValueSerializerBase
	{
		readonly Type _type;

		public PrimitiveValueSerializer(Type type)
		{
			_type = type;
		}

		protected override void WriteInternal(XmlWriter writer, object value)
		{
			if (value == null)
				return;
			writer.WriteValue(value);
		}

		protected override object ReadInternal(XmlReader reader)
		{
			return reader.ReadContentAs(_type, null);
		}
	}
}
