/*
 * Converts enum values to and from text, using a field's [XmlEnum] name when present and otherwise
 * the field name. Both lookup dictionaries are built once in the constructor.
 */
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
			// Enums can specify [XmlEnum] to determine their serializer representation. A value
			// with several names (an alias) is written by its first name; every name reads back.
			_valuesToNames = new Dictionary<object, string>();
			_namesToValues = new Dictionary<string, object>();
			foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				var attribute = field.GetCustomAttributes(typeof(XmlEnumAttribute), true).Cast<XmlEnumAttribute>().FirstOrDefault();
				string name = attribute != null ? attribute.Name : field.Name;
				object value = field.GetValue(null);
				_valuesToNames.TryAdd(value, name);
				_namesToValues.TryAdd(name, value);
			}
		}
 
		protected override void WriteInternal(XmlWriter writer, object value)
		{
			// Only declared field values have entries, so a value such as a combination of flags
			// throws KeyNotFoundException.
			writer.WriteValue(_valuesToNames[value]);
		}

		protected override object ReadInternal(XmlReader reader)
		{
			string name = reader.ReadContentAsString();
			object value;
			if (_namesToValues.TryGetValue(name, out value))
				return value;
			// Matching is exact and case-sensitive. Any name without an entry reads back as 0.
			return 0;
		}
	}
}
