/*
 * Writes a bool as 1 or 0 and reads it back. Only the exact text "true" or "1" reads as true;
 * "True", "false" or an empty value all read as false.
 */
using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class BooleanValueSerializer : SimpleValueSerializerBase
	{
		protected override void WriteInternal(XmlWriter writer, object value)
		{
			// In case the tool parsing the saved file is case-sensitive
			int truthValue = (bool)value ? 1 : 0;
			writer.WriteValue(truthValue);
		}

		protected override object ReadInternal(XmlReader reader)
		{
			return ReadValue(reader);
		}

		static bool ReadValue(XmlReader reader)
		{
			var value = reader.ReadContentAsString();
			if (value == "true" || value == "1")
				return true;
			return false;
		}
	}
}
