/*
 * Stores a rich-text parameter through TextBaseSerializer in both directions and reports the
 * images embedded in the text. GetFiles is derived from GetImages: it keeps only the images backed
 * by a file and wraps each file, so images that only reference a symbol add no files.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Mappings;
using SyreVan.Grids.Storage.XmlSerialization.Mappings.TypeSerializers;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class TextBaseParameterDefinition : ParameterDefinition<TextBase>
	{
		public TextBaseParameterDefinition(string key, TextBase defaultValue) : base(key, defaultValue)
		{
		}

		public override XNode SerializeValue(object value, SerializationContext context)
		{
			return TextBaseSerializer.Serialize((TextBase)value, context);
		}

		public override object DeserializeValue(XNode value, DeserializationContext context)
		{
			return TextBaseSerializer.Deserialize(value, context);
		}

		public override IEnumerable<Grids.GridImage> GetImages(TextBase value)
		{
			return value.GetImages();
		}

		public override IEnumerable<EmbeddedFileData> GetFiles(TextBase value)
		{
			return GetImages(value).Where(x => x.File != null).Select(x => new EmbeddedFileData(x.File));
		}
	}
}
