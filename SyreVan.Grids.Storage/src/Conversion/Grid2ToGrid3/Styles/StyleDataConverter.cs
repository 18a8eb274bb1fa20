/*
 * Converts a style data object in both directions, delegating its style collection to
 * GridSetStyleCollectionConverter and copying FileName unchanged.
 */
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Styles;
using G2 = SyreVan.Grids.Storage.Grid2.Styles;
using G3 = SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Styles
{
	public static class StyleDataConverter
    {
		/// <summary>
		/// The workspace settings and symbol flag are needed because the collection converter
		/// builds the workspace style from them.
		/// </summary>
		public static G3.StyleData Convert(G2.StyleData g2StyleData, GeneralWorkspaceFontSettings g2workspaceSettings, bool hasSymbolChatWorkspace)
        {
            return new G3.StyleData
            {
                Styles = GridSetStyleCollectionConverter.Convert(g2StyleData.Styles, g2workspaceSettings, hasSymbolChatWorkspace),
                FileName = g2StyleData.FileName
            };
        }

        /// <summary>
        /// The theme is passed through so that background shapes can be mapped back into Grid 2
        /// form.
        /// </summary>
        public static G2.StyleData ConvertBack(G3.StyleData g3StyleData, G3.ThemeInfo g3Theme)
        {
            return new G2.StyleData
            {
                Styles = GridSetStyleCollectionConverter.ConvertBack(g3StyleData.Styles, g3Theme),
                FileName = g3StyleData.FileName
            };
        }
    }
}
