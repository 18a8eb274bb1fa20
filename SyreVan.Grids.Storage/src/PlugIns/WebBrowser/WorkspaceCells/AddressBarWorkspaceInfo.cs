/*
 * Defines the web address and search workspace cell as one shared definition. It has the subtype
 * key "WebAddress.AddressBar", translated texts, the address category and a writing symbol. The
 * private constructor leaves the static Instance field as the way to get it.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells
{
	public class AddressBarWorkspaceInfo : WorkspaceInfoDefinitionBase
	{
		private AddressBarWorkspaceInfo() { }

		/// <summary>
		/// Uses the "WebAddress" prefix, unlike the "WebBrowser" prefix of the other cell subtypes
		/// here.
		/// </summary>
		public override string CellSubType => "WebAddress.AddressBar";

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Web address and search",
					"Web Browser Navigation Commands");
			}
		}

		public override string ShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Edit the web address or enter a web search.",
					"Web Browser Navigation Commands");
			}
		}

		public override string LongDescription
		{
			get
			{
				// The "\n\n" splits the text into two paragraphs.
				return StringTranslator.T(
					"Writing area for editing the web address for the page to view in the web browser, or a search term.\n\nPrediction cells are used to display suggestions as you type.",
					"Web Browser Navigation Commands");
			}
		}

		public override CommandCategory Category => CommandCategories.WebBrowserAddress;

		public override ISymbol Image => new LibrarySymbol("[GRID3X]writing.wmf");

		/// <summary>
		/// Initialized when the type is set up, since the constructor is private.
		/// </summary>
		public static AddressBarWorkspaceInfo Instance = new AddressBarWorkspaceInfo();
	}
}
