/*
 * Defines the web browser workspace cell as one shared definition. It has the subtype key
 * "WebBrowser", translated texts, the WebBrowser category and a world symbol. The private
 * constructor leaves the static Instance field as the way to get it.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells
{
	public class BrowserWorkspaceInfo : WorkspaceInfoDefinitionBase
	{
		private BrowserWorkspaceInfo() { }

		public override string CellSubType => "WebBrowser";

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Web browser",
					"Web Browser");
			}
		}

		public override string ShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Web browser for viewing web pages.",
					"Web Browser");
			}
		}

		/// <summary>
		/// Returns the same text as ShortDescription.
		/// </summary>
		public override string LongDescription
		{
			get
			{
				return StringTranslator.T(
					"Web browser for viewing web pages.",
					"Web Browser");
			}
		}

		public override CommandCategory Category => CommandCategories.WebBrowser;

		public override ISymbol Image => new LibrarySymbol("[GRID3X]world.wmf");

		/// <summary>
		/// Initialized when the type is set up, since the constructor is private.
		/// </summary>
		public static BrowserWorkspaceInfo Instance = new BrowserWorkspaceInfo();
	}
}
