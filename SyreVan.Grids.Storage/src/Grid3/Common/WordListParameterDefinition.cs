/*
 * Parameter definition for WordList values, which uses the cached custom XML serializer for
 * WordList and exposes the list's images so their files can be embedded. Serializing writes into a
 * string, which is then parsed into an XElement. Deserializing reads the XNode through a reader
 * that ignores whitespace. Both run inside a parameter path component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class WordListParameterDefinition : ParameterDefinition<WordList>
	{
		public WordListParameterDefinition(string key, WordList defaultValue = null)
			: base(key, defaultValue)
		{

		}

		public override XNode SerializeValue(object value, SerializationContext context)
		{
			var serializer = CustomXmlSerializerCache.GetSerializer(typeof(WordList), false);

			StringBuilder sb = new StringBuilder();

			WithPathComponent(context, () => serializer.Serialize(sb, value, context));

			return XElement.Parse(sb.ToString());
		}

		public override object DeserializeValue(XNode value, DeserializationContext context)
		{
			var serializer = CustomXmlSerializerCache.GetSerializer(typeof(WordList), false);

			object retVal = null;

			WithPathComponent(context, () => retVal = serializer.Deserialize(XmlReader.Create(value.CreateReader(), new XmlReaderSettings() { IgnoreWhitespace = true }), context));

			return retVal;
		}

		/// <summary>
		/// With an empty key, the pushed path component is just "-".
		/// </summary>
		private static void WithPathComponent(SerializationContextBase context, Action callback)
		{
			context.WithParametersPathComponent(string.Empty, callback);
		}

		public override IEnumerable<GridImage> GetImages(WordList value)
		{
			return value.GetImages();
		}

		/// <summary>
		/// Only images that have a File produce embedded file data.
		/// </summary>
		public override IEnumerable<EmbeddedFileData> GetFiles(WordList value)
		{
			return GetImages(value)
				.Where(x => x.File != null)
				.Select(x => new EmbeddedFileData(x.File));
		}
	}
}
