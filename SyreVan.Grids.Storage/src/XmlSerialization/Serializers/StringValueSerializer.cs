/*
 * Writes strings as text, or as CDATA when allowed and the string has leading or trailing
 * whitespace.
 */
using System;
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class StringValueSerializer : SimpleValueSerializerBase
	{
		readonly bool _allowCData;

		public StringValueSerializer(bool allowCData)
		{
			_allowCData = allowCData;
		}

		protected override void WriteInternal(XmlWriter writer, object value)
		{
			if (value == null)
				return;

			// Write CDATA if the string contains significant whitespace
			string s = (string)value;
			// For example " a" or "a\n" is written as CDATA, while "a b" is written as plain text.
			if (_allowCData && s.Trim() != s)
				writer.WriteCData(s);
			else
				writer.WriteValue(s);
		}

		protected override object ReadInternal(XmlReader reader)
		{
			// Only that one CDATA node is read. Otherwise ReadContentAsString joins adjacent text
			// and CDATA nodes.
			if (reader.NodeType == XmlNodeType.CDATA)
			{
				string result = reader.Value;
				reader.Read();
				return result;
			}
			return reader.ReadContentAsString();
		}
	}
}
