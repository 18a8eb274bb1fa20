/*
 * Maps a class to an element. The constructor turns its properties into an ordered set of
 * mappings: attributes first, then an unknown-attribute catch-all, then the other properties, then
 * an unknown-element catch-all. Writing emits only properties whose values differ from a freshly
 * constructed instance. Reading builds the instance from the attributes, then hands each child
 * node to the first mapping that accepts it. Path components pushed around writing and reading let
 * external files resolve their locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class TypeMapping : CustomXmlWriterBase
	{
		/// <summary>
		/// Caches each property's value as read from the first parent passed in. WriteValue passes
		/// the per-type default instance, so entries hold the values a new object starts with.
		/// </summary>
		private static Dictionary<PropertyInfo, object> _defaultPropertyValues = new Dictionary<PropertyInfo, object>();
		private static Dictionary<Type, object> _defaultTypeValues = new Dictionary<Type, object>();
		readonly Type _type;
        
		readonly object _defaultValue;

		/// <summary>
		/// A null value marks the unknown-node serializers. WriteValue hands those the whole object
		/// instead of a property value.
		/// </summary>
		public Dictionary<IPropertyMapping, PropertyInfo> Properties
		{
			get;
			private set;
		}

		

		public static object GetDefaultValue(PropertyInfo info, object parent)
		{
			if (!_defaultPropertyValues.ContainsKey(info))
				_defaultPropertyValues[info] = info.GetValue(parent);
			return _defaultPropertyValues[info];
		}

		public static object GetDefaultValue(Type type)
		{
			if (!_defaultTypeValues.ContainsKey(type))
				_defaultTypeValues[type] = Activator.CreateInstance(type);
			return _defaultTypeValues[type];
		}

		public TypeMapping(Type type, string elementName = null, bool isRootElement = false)
			: base(elementName ?? SerializationHelper.GetRootElementName(type), isRootElement)
		{
			if (type.Equals(typeof(object)))
				throw new InvalidOperationException("We can't serialize properties of type object.");
			_type = type;
			Properties = new Dictionary<IPropertyMapping, PropertyInfo>();

			var properties = type.GetRuntimeProperties().ToList();

			// The default instance comes from Activator.CreateInstance, so the type needs a
			// parameterless constructor. It is created once per type and then shared.
			_defaultValue = GetDefaultValue(_type);

			// Attribute properties
			foreach (var info in properties.Where(p => XmlSerializationUtility.GetSerializationType(p) == XmlSerializationType.Attribute))
				Properties.Add(new AttributePropertyMapping(info), info);

			// Added after the named attribute mappings because it accepts any attribute, and
			// FindProperty takes the first match.
			if (XmlSerializationUtility.ImplementsInterface(type, typeof(IKeepsUnknownNodes)))
				Properties.Add(new UnknownAttributesSerializer(), null);

			foreach (var info in properties)
			{
				// Properties for which this returns null are not serialized as children.
				var serializer = XmlSerializationUtility.CreatePropertyMapper(info);
				if (serializer != null)
					Properties.Add(serializer, info);
			}

			// Added last because it accepts any element.
			if (XmlSerializationUtility.ImplementsInterface(type, typeof(IKeepsUnknownNodes)))
				Properties.Add(new UnknownElementsSerializer(), null);
		}

		protected override void WriteValue(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			WithPathComponent(context, value, index, () =>
			{
				foreach (var kvp in Properties)
				{
					if (kvp.Value == null)
					{
						kvp.Key.Write(writer, value, null, context);
					}
					else
					{
						var defaultValue = GetDefaultValue(kvp.Value, _defaultValue);
						var fieldValue = kvp.Value.GetValue(value);
						// Equal values are omitted. An int left at 0 writes nothing, and reading
						// then keeps the constructor's 0. A List property is always written,
						// because a new list never equals the default instance's list.
						if (!Object.Equals(fieldValue, defaultValue))
							kvp.Key.Write(writer, fieldValue, null, context);
					}
				}
			});
		}

		public override object ReadAttributes(XmlReader reader, DeserializationContext context)
		{
			// The instance filled from the attributes is returned as attributeData, which
			// ReadElement continues to fill with child elements.
			var instance = XmlSerializationUtility.CreateInstance(_type);
            
			while (reader.NodeType == XmlNodeType.Attribute)
			{
				FindProperty(reader).Read(reader, instance, null, context);
				if (!reader.MoveToNextAttribute())
					break;
			}

			return instance;
		}

		public override object ReadElement(XmlReader reader, object parent, int? index, DeserializationContext context, object attributeData)
		{
			// With no attributes there is no attributeData, so a new instance is created here.
			object result = attributeData ?? XmlSerializationUtility.CreateInstance(_type);

			if (reader.IsEmptyElement)
			{
				reader.Read();
				return result;
			}

			reader.ReadStartElement();

			WithPathComponent(context, result, index, () =>
			{
				while (reader.NodeType != XmlNodeType.EndElement)
					FindProperty(reader).Read(reader, result, null, context);
			});

			reader.ReadEndElement();
			return result;
		}

		private IPropertyMapping FindProperty(XmlReader reader)
		{
			// A node that no mapping accepts throws, so types without the unknown-node catch-alls
			// reject extra XML.
			var property = Properties.FirstOrDefault(x => x.Key.CanRead(reader.NodeType, reader.Name)).Key;
			if (property == null)
				throw new InvalidOperationException(string.Format("Cannot deserialize a node named '{0}' of type '{1}' on the '{2}' type. Consider implementing IKeepsUnknownNodes, or inheriting from KeepsUnknownNodesBase.", reader.Name, reader.NodeType, _type.Name));
			return property;
		}

		[DebuggerStepThrough]
		static void WithPathComponent(SerializationContextBase context, object value, int? index, Action callback)
		{
			var externalFileHierarchy = value as IExternalFileHierarchy;

			if (externalFileHierarchy != null)
				context.PathComponents.Push(externalFileHierarchy.GetPathComponent(index));
			else if (index != null)
				context.PathComponents.Push("-" + index.Value.ToString());

			callback();

			if (externalFileHierarchy != null || index != null)
				context.PathComponents.Pop();
		}
	}

}
