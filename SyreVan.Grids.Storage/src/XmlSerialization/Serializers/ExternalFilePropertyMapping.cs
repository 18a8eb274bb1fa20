/*
 * Stores a FileData property outside the XML. The element holds only the file's extension, and the
 * data itself is handed to the context as an external file. The attribute's FileName is pushed as
 * a path component around both registering and loading, so writing and reading resolve the same
 * location.
 */
using System;
using System.Xml;
using System.Reflection;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	class ExternalFilePropertyMapping : PropertyMapping
	{
		readonly XmlExternalFileAttribute _externalFileAttribute;

		public ExternalFilePropertyMapping(PropertyInfo propertyInfo)
			: base(propertyInfo)
		{
			if (propertyInfo.PropertyType != typeof(Storage.Common.FileData))
				throw new InvalidOperationException("[XmlExternalFileAttribute] can only be applied to properties of type StorageSaveableData");

			_externalFileAttribute = propertyInfo.GetCustomAttribute<XmlExternalFileAttribute>(true);
		}

		protected override void WriteInternal(XmlWriter writer, object value, SerializationContext context)
		{
			if (value == null)
				return;

			Common.FileData externalFile = (Common.FileData)value;
			// The element is named after the property itself, not after the attribute's FileName.
			writer.WriteStartElement(PropertyInfo.Name);
			writer.WriteValue(externalFile.FileExtension);
			writer.WriteEndElement();

			context.WithPathComponent(_externalFileAttribute.FileName, () => context.AddExternalFile(externalFile));
		}

		public override bool CanRead(XmlNodeType nodeType, string name)
		{
			// Only the name is compared, not the node type.
			return name == PropertyInfo.Name;
		}

		protected override object ReadInternal(XmlReader reader, object parent, DeserializationContext context)
		{
			// The element text is the extension written by WriteInternal. It must be read before
			// loading so the context can locate the file.
			String fileExtension = reader.ReadElementContentAsString();
			object result = null;
			context.WithPathComponent(_externalFileAttribute.FileName, () => result = context.LoadExternalFile(fileExtension));
			return result;
		}
	}
}
