/*
 * Turns the symbols in a text into GridImage objects, one for each symbol run that has a symbol. A
 * null text gives an empty sequence, and images are created lazily, anew on each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public static class TextBaseExtensions
	{
		public static IEnumerable<GridImage> GetImages(this SyreVan.Text.ObjectModel.TextBase text)
		{
			if (text == null)
				return Enumerable.Empty<GridImage>();

			return text.GetSymbolRuns()
				.Select(x => x.Symbol)
				.Where(x => x != null)
				.Select(x =>
				{
					var img = new GridImage();
					img.SetFromSymbol(x);
					return img;
				});
		}
	}
}
