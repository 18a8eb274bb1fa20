using System;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class DateTimeValueSerializer : SimpleValueSerializerBase
	{
		protected override void WriteInternal(XmlWriter writer, object value)
		{
			// Can't use XmlDateTime because it is missing the 'Z' specifier when it should be in time zone format (in .NET 4.0 only)
			writer.WriteValue(((DateTime)value).ToBinary());
		}

		protected override object ReadInternal(XmlReader reader)
		{
			return DateTime.FromBinary(reader.ReadContentAsLong());
		}
	}
}
