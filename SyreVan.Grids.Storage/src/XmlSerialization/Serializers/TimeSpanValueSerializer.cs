/*
 * Writes a TimeSpan in its ToString form, e.g. 1 day 2.5 hours gives "1.02:30:00", and reads it
 * with TimeSpan.Parse.
 */
using System;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class TimeSpanValueSerializer : SimpleValueSerializerBase
	{
		protected override void WriteInternal(XmlWriter writer, object value)
		{
			writer.WriteValue(((TimeSpan)value).ToString());
		}

		protected override object ReadInternal(XmlReader reader)
		{
			return TimeSpan.Parse(reader.ReadContentAsString());
		}
	}
}
