/*
 * Base for mappings bound to one property. Subclasses convert the value. Read assigns the result
 * to the property on the parent and returns null, so callers rely on that side effect, not on the
 * return value.
 */
using System.Xml;
using System.Reflection;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	abstract class PropertyMapping : IPropertyMapping, ICustomXmlWriter
	{
		public PropertyInfo PropertyInfo { get; private set; }

		protected PropertyMapping(PropertyInfo propertyInfo)
		{
			PropertyInfo = propertyInfo;
		}

		public abstract bool CanRead(XmlNodeType nodeType, string name);

		protected abstract void WriteInternal(XmlWriter writer, object value, SerializationContext context);
		protected abstract object ReadInternal(XmlReader reader, object parent, DeserializationContext context);

		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			// The index is dropped, because a property mapping is never one of a collection's
			// items.
			WriteInternal(writer, value, context);
		}

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			var value = ReadInternal(reader, parent, context);
			PropertyInfo.SetValue(parent, value);
			return null;
		}
	}
}
