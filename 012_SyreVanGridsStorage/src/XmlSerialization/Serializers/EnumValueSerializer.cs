using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class EnumValueSerializer : SimpleValueSerializerBase
	{
		readonly Dictionary<object, string> _valuesToNames;
		readonly Dictionary<string, object> _namesToValues;

		public EnumValueSerializer(Type enumType)
		{
			// Enums can specify [XmlEnum] to determine their serializer representation
			_valuesToNames = Enum.GetValues(enumType).Cast<object>().ToDictionary(x => x, x =>
			{
				string name = Enum.GetName(enumType, x);
				var attribute = enumType.GetRuntimeField(name).GetCustomAttributes(typeof(XmlEnumAttribute), true).Cast<XmlEnumAttribute>().FirstOrDefault();
				if (attribute != null)
					return attribute.Name;
				return name;
			});

			_namesToValues = _valuesToNames.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
		}
 
		protected override void WriteInternal(XmlWriter writer, object value)
		{
			writer.WriteValue(_valuesToNames[value]);
		}

		protected override object ReadInternal(XmlReader reader)
		{
			string name = reader.ReadContentAsString();
			object value;
			if (_namesToValues.TryGetValue(name, out value))
				return value;
			return 0;
		}
	}
}
