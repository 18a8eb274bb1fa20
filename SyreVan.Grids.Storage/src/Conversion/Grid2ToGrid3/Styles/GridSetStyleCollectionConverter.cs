/*
 * Builds the Grid 3 style collection from Grid 2 styles plus the workspace font settings. The
 * workspace style is added first, then each Grid 2 style that is not ignored, then a Default style
 * if none exists yet. ConvertBack maps every Grid 3 style back one to one.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using System.Linq;

using G2 = SyreVan.Grids.Storage.Grid2.Styles;
using G3 = SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Styles
{
	public static class GridSetStyleCollectionConverter
	{
		public static G3.GridSetStyleCollection Convert(G2.GridSetStyleCollection g2Styles, GeneralWorkspaceFontSettings g2workspaceSettings, bool hasSymbolChatWorkspace)
		{
			var g3Styles = new G3.GridSetStyleCollection();

			// special case - Grid 2 allows the workspace to have different fonts for text and symbols; Grid 3 can only have one.
			g3Styles.Add(GridSetStyleConverter.Convert(g2workspaceSettings, hasSymbolChatWorkspace));

			// Styles flagged Ignore are left out of the Grid 3 collection altogether.
			foreach (var g3Style in g2Styles.Where(x => !x.Ignore).Select(GridSetStyleConverter.Convert))
            {
                // The converted key can clash with a key already added, including the workspace
                // style's key or a key produced by the ConvertStyleId mapping. CollectionHelper
                // replaces such a key with a unique name, so keys stay distinct within the
                // collection.
                g3Style.Key = CollectionHelper.GetUniqueItemName(g3Style.Key, false, g3Styles, s => s.Key);
                g3Styles.Add(g3Style);
			}

			// A Default key already exists when a Grid 2 "Blank cell (no style)" style was
			// converted, because ConvertStyleId maps that style to "Default". Otherwise a fresh
			// default style is added.
			if (g3Styles.All(x => x.Key != "Default"))
			{
				g3Styles.Add(G3.GridSetStyle.CreateDefaultStyle());
			}

			return g3Styles;
		}

		public static G2.GridSetStyleCollection ConvertBack(G3.GridSetStyleCollection g3Styles, G3.ThemeInfo g3Theme)
		{
			// Every style is mapped back, including the workspace style added during Convert.
			return new G2.GridSetStyleCollection(g3Styles.Select(s => GridSetStyleConverter.ConvertBack(s, g3Theme)));
		}
	}
}
