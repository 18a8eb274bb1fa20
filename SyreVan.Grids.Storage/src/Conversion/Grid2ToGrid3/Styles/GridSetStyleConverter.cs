/*
 * Converts single styles between Grid 2 and Grid 3, and maps the Grid 2 workspace font settings to
 * and from a Grid 3 workspace style. Forward conversion renames well-known Grid 2 style ids to
 * Grid 3 keys. It also swaps the flat theme's font family for the "ThemeFont" placeholder, and
 * ConvertBack swaps it back. Workspace font sizes are scaled on the way in and unscaled on the way
 * out.
 */
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using System;
using System.Linq;

using G2 = SyreVan.Grids.Storage.Grid2.Styles;
using G3 = SyreVan.Grids.Storage.Grid3.Styles;

using Colors = SyreVan.Common.Colors;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Styles
{
	public static class GridSetStyleConverter
	{
		/// <summary>
		/// Workspace font sizes are multiplied by this value going to Grid 3 and divided by it
		/// going back, so a Grid 2 size of 16 becomes 12 before FontSizeConverter, and 12 returns
		/// as 16.
		/// </summary>
		private static double _workspaceFontSizeScale = 0.75;

		#region Convert

		/// <summary>
		/// The Grid 3 Key comes from ConvertStyleId, while Name keeps the original Grid 2 id.
		/// </summary>
		public static G3.GridSetStyle Convert(G2.GridSetStyle g2Style)
		{
            var g3Style = new G3.GridSetStyle
			{
				Key = ConvertStyleId(g2Style.Id),
				Name = g2Style.Id,
				BackColour = g2Style.BackColour,
				BackgroundShape = CellBackgroundShapeConverter.Convert(g2Style.BackgroundShape),
				BorderColour = g2Style.BorderColour,
				FontColour = g2Style.FontColour,
                FontName = g2Style.FontName == ThemeInfo.ForTheme(Theme.Flat).FontFamily ? "ThemeFont" : g2Style.FontName,
				FontSize = FontSizeConverter.Convert(g2Style.FontSize)
			};

			// Special case - Grid 2 'transparent' is just 'no change'. Grid 3 lets you reinterpret it. So to keep the style consistent with what Grid 2 would show, we should also wipe the border colour (in case of diagonal backgrounds).
			if (g2Style.BackgroundShape == G2.CellBackgroundShape.Transparent)
			{
				g3Style.BackColour = Colors.Transparent;
				g3Style.BorderColour = Colors.Transparent;
			}

			return g3Style;
		}

		public static G3.GridSetStyle Convert(GeneralWorkspaceFontSettings g2workspaceSettings, bool hasSymbolChatWorkspace)
		{
			// The factory supplies the workspace style's remaining properties; only colours, font
			// name and size are overwritten here.
			var g3Style = GridSetStyleFactory.CreateWorkspaceStyle();

			g3Style.BackColour = g2workspaceSettings.PageColour;
			g3Style.FontColour = g2workspaceSettings.FontColour;

			if (hasSymbolChatWorkspace)
			{
				// Symbol font and size wins
				g3Style.FontName = g2workspaceSettings.SymbolFontName;
				g3Style.FontSize = FontSizeConverter.Convert(g2workspaceSettings.SymbolFontSize * _workspaceFontSizeScale);
			}
			else
			{
				// We'll just have to guess whether to favour symbol or text font, so pick text font and size
				g3Style.FontName = g2workspaceSettings.FontName;
				g3Style.FontSize = FontSizeConverter.Convert(g2workspaceSettings.FontSize * _workspaceFontSizeScale);
			}

			return g3Style;
		}

		/// <summary>
		/// Known Grid 2 style ids map to Grid 3 keys, and the two action and jump ids map to
		/// command-category keys. Any other id passes through unchanged.
		/// </summary>
		private static string ConvertStyleId(string g2Id)
		{
			return g2Id switch
			{
				"Action cell" => GridSetStyleCollection.GetCategoryStyleKey(CommandCategories.WorkspaceActions),
				"Auto content cell" => "Auto content",
				"Blank cell (no style)" => "Default", // Use the default style to eliminate the duplicate
				"Jump cell" => GridSetStyleCollection.GetCategoryStyleKey(CommandCategories.Navigation),
				"Keyboard key" => "Keyboard key",
				"Vocab cell" => "Vocab cell",
				_ => g2Id,
			};
		}
		#endregion


		#region Convert Back

		public static G2.GridSetStyle ConvertBack(G3.GridSetStyle g3Style, G3.ThemeInfo g3Theme)
		{
			// Id takes the Grid 3 key, so ids renamed by ConvertStyleId are not restored. A
			// transparent border becomes the back colour, and PictureSize is always set to 70.
			return new G2.GridSetStyle
			{
                Id = g3Style.Key,
				BackColour = g3Style.BackColour,
                BackColour2 = g3Style.BackColour,
				BackgroundShape = CellBackgroundShapeConverter.ConvertBack(g3Style.BackgroundShape, g3Theme),
				BorderColour = g3Style.BorderColour == Colors.Transparent ? g3Style.BackColour : g3Style.BorderColour,
				FontColour = g3Style.FontColour,
                FontName =  g3Style.FontName == "ThemeFont" ? ThemeInfo.ForTheme(Theme.Flat).FontFamily : g3Style.FontName,
				FontSize = FontSizeConverter.ConvertBack(g3Style.FontSize),
				PictureSize = 70
			};
		}

		/// <summary>
		/// Grid 3 keeps one workspace font, so its name and size fill both the text and symbol
		/// fields. When no "Workspace" style exists, the factory default stands in.
		/// </summary>
		public static GeneralWorkspaceFontSettings ConvertBack(G3.GridSetStyleCollection g3Styles)
		{
			var g3WorkspaceStyle = g3Styles.FirstOrDefault(s => s.Key == "Workspace") ?? GridSetStyleFactory.CreateWorkspaceStyle();

			return new GeneralWorkspaceFontSettings
			{
				FontColour = g3WorkspaceStyle.FontColour,
				FontName = g3WorkspaceStyle.FontName,
				SymbolFontName = g3WorkspaceStyle.FontName,
				FontSize = FontSizeConverter.ConvertBack(g3WorkspaceStyle.FontSize / _workspaceFontSizeScale),
				SymbolFontSize = FontSizeConverter.ConvertBack(g3WorkspaceStyle.FontSize / _workspaceFontSizeScale),
				PageColour = g3WorkspaceStyle.BackColour
			};
		}
		#endregion
	}
}
