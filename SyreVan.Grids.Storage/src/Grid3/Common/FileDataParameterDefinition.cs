/*
 * Stores a file parameter outside the XML. Serializing registers the file with the context and
 * writes only its extension in a data element. Reading passes that element's text to
 * LoadExternalFile.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class FileDataParameterDefinition : ParameterDefinition<FileData>
	{
		public FileDataParameterDefinition(string key) : base(key, null)
		{
		}

		public override XNode SerializeValue(object value, SerializationContext context)
		{
			var file = (FileData)value;
			// A null file writes no node, and an empty or non-element node reads back as null.
			if (file == null)
			{
				return null;
			}

			context.AddExternalFile(file);
			return new XElement("data") { Value = file.FileExtension };
		}

		public override object DeserializeValue(XNode value, DeserializationContext context)
		{
			if (value is XElement element && !string.IsNullOrEmpty(element.Value))
			{
				return context.LoadExternalFile(element.Value);
			}
			return null;
		}

		public override IEnumerable<EmbeddedFileData> GetFiles(FileData value)
		{
			yield return new EmbeddedFileData(value);
		}
	}
}
