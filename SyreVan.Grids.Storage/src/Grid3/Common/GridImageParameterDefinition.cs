/*
 * Stores an image parameter in one of two element forms. When the image has a file, it uses
 * gridimagedata: the file is registered as an external file and only its extension is written.
 * Otherwise it uses gridimageref, which holds the symbol reference. Reading picks the form by
 * element name, ignoring case. GetImages yields the image itself, and GetFiles yields only its
 * file, if there is one.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class GridImageParameterDefinition : ParameterDefinition<GridImage>
	{
		private const string _gridImageData = "gridimagedata";
		private const string _gridImageRef = "gridimageref";

		public GridImageParameterDefinition(string key) : base(key, new GridImage())
		{
		}

		public override XNode SerializeValue(object value, SerializationContext context)
		{
			var gridImage = value as GridImage;
			// A null or imageless value writes no node, which reads back as null rather than as an
			// empty GridImage.
			if (gridImage == null || !gridImage.HasImage)
			{
				return null;
			}

			// A file takes priority over a symbol reference when both are set.
			if (gridImage.File != null)
			{
				context.AddExternalFile(gridImage.File);
				return new XElement(_gridImageData) { Value = gridImage.File.FileExtension };
			}

			return new XElement(_gridImageRef) { Value = gridImage.SymbolReference };
		}

		public override object DeserializeValue(XNode value, DeserializationContext context)
		{
			if (value is XElement element && !string.IsNullOrEmpty(element.Value))
			{
				if (string.Compare(element.Name.ToString(), _gridImageData, System.StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					return new GridImage { File = context.LoadExternalFile(element.Value) };
				}
				if (string.Compare(element.Name.ToString(), _gridImageRef, System.StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					return new GridImage { SymbolReference = element.Value };
				}	
			}
			// Empty text or an unknown element name also gives null.
			return null;
		}

		public override IEnumerable<GridImage> GetImages(GridImage value)
		{
			yield return value;
		}

		public override IEnumerable<EmbeddedFileData> GetFiles(GridImage value)
		{
			if (value.File != null)
			{
				yield return new EmbeddedFileData(value.File);
			}
		}
	}
}
