/*
 * Maps an IList property to a wrapper element whose children are items, one item type per
 * [XmlArrayItem] attribute. The constructor validates the property and builds one
 * ArrayItemSerializer per declared type. Writing looks each item's serializer up by exact runtime
 * type and passes a running index for path components. Reading creates a fresh list, hands each
 * child node to the first serializer that accepts it, and assigns the list to the property through
 * PropertyMapping.Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class ArrayPropertyMapping : PropertyMapping
	{
		/// <summary>
		/// Holds the item serializers in attribute order, plus the optional unknown-element
		/// catch-all at the end. Reading uses this list.
		/// </summary>
		readonly List<IPropertyMapping> _itemWriters;
		/// <summary>
		/// Maps a declared item type to its serializer for writing. It leaves out the catch-all,
		/// which has no type.
		/// </summary>
		readonly Dictionary<Type, IPropertyMapping> _itemWritersLookup;

		public string ElementName
		{
			get;
			private set;
		}

		public ArrayPropertyMapping(PropertyInfo propertyInfo)
			: base(propertyInfo)
		{
			ElementName = XmlSerializationUtility.GetArrayName(propertyInfo);

			if (!XmlSerializationUtility.ImplementsInterface(propertyInfo.PropertyType, typeof(IList)))
				throw new InvalidOperationException(String.Format("The '{0}' property on '{1}' is a collection and must implement IList", propertyInfo.Name, propertyInfo.DeclaringType.Name));
			
			var arrayItems = propertyInfo.GetCustomAttributes<XmlArrayItemAttribute>(true /*inherit*/).ToList();
			if (!arrayItems.Any())
				throw new InvalidOperationException(String.Format("The '{0}' property on '{1}' is a collection and must have at least one [XmlArrayItem] attribute", propertyInfo.Name, propertyInfo.DeclaringType.Name));

			_itemWriters = new List<IPropertyMapping>();
			_itemWritersLookup = new Dictionary<Type, IPropertyMapping>();

			foreach (var item in arrayItems)
			{
				if (item.Type == null)
					throw new InvalidOperationException(String.Format("The [XmlArrayItem] attribute on property '{0}' on '{1}' is must specify the Type", propertyInfo.Name, propertyInfo.DeclaringType.Name));

				// Without an ElementName the type name is used: [XmlArrayItem(Type =
				// typeof(Cell))] reads and writes <Cell> children.
				var serializer = new ArrayItemSerializer(!String.IsNullOrEmpty(item.ElementName) ? item.ElementName : item.Type.Name, item.Type);
				// Two attributes with the same Type make Dictionary.Add throw ArgumentException
				// here.
				_itemWritersLookup.Add(item.Type, serializer);
				_itemWriters.Add(serializer);
			}

			// The catch-all is appended after the named serializers so the first-match search in
			// ReadInternal reaches it only for elements that none of them accept.
			if (XmlSerializationUtility.ImplementsInterface(propertyInfo.PropertyType, typeof(IKeepsUnknownNodes)))
			{
				_itemWriters.Add(new UnknownElementsSerializer());
			}
		}

		protected override void WriteInternal(XmlWriter writer, object value, SerializationContext context)
		{
			if (value == null)
				return;

			writer.WriteStartElement(ElementName);
			var array = (IEnumerable)value;
			int index = 0;
			foreach (var item in array)
			{
				// With a single declared type a null is unambiguous and is written through that
				// type's serializer as an xsi:nil element.
				if (item == null && _itemWritersLookup.Count != 1)
					throw new InvalidOperationException("Null array item values can only be serialized when there is exactly one [XmlArrayItem] attribute");

				// The lookup needs the exact runtime type, so an item of a derived type without
				// its own [XmlArrayItem] has no entry and throws KeyNotFoundException.
				var itemWriter = item == null ? _itemWritersLookup.Values.First() : _itemWritersLookup[item.GetType()];
				itemWriter.Write(writer, item, index, context);
				index++;
			}
			writer.WriteEndElement();
		}

		public override bool CanRead(XmlNodeType nodeType, string name)
		{
			return nodeType == XmlNodeType.Element && name == ElementName;
		}

		protected override object ReadInternal(XmlReader reader, object parent, DeserializationContext context)
		{
			// A new list is always built and then assigned by PropertyMapping.Read, replacing any
			// list the parent's constructor created.
			var list = (IList)XmlSerializationUtility.CreateInstance(PropertyInfo.PropertyType);

			// Empty collection, just return it right away
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return list;
			}

			reader.ReadStartElement(ElementName);
			var index = 0;
			// Each serializer's Read must advance the reader past its node; otherwise this loop
			// would never reach the end element.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				var itemSerializer = _itemWriters.FirstOrDefault(x => x.CanRead(reader.NodeType, reader.Name));

				if (itemSerializer == null)
					throw new InvalidOperationException(String.Format("Cannot deserialize a node named '{0}' of type '{1}' in the '{2}' collection on the '{3}' type",
						reader.Name, reader.NodeType, ElementName, parent.GetType().Name));

				var value = itemSerializer.Read(reader, parent, index, context);
				
				// Don't add unknown nodes to array
				if (!(value == null && itemSerializer is UnknownElementsSerializer))
					list.Add(value);

				// The index advances for skipped unknown nodes too, so it follows each node's
				// position among all children.
				index++;
			}
			reader.ReadEndElement();
			return list;
		}
	}

}
