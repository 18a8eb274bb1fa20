/*
 * Defines the web browser links auto-content cell as one shared definition. It carries the subtype
 * key "WebBrowser.Links", translated texts, the links command category, a link symbol and
 * MoreLinksCommandDefinition.Instance as its page command. The private constructor makes Instance
 * the only object of this type.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells
{
	public class LinksAutoContentInfo : AutoContentInfoDefinitionBase
	{
		public static readonly LinksAutoContentInfo Instance = new LinksAutoContentInfo();

		private LinksAutoContentInfo() { }

		public override string CellSubType => "WebBrowser.Links";

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Web browser links",
					"Web Browser");
			}
		}

		public override string ShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Displays links in the web page you are viewing.",
					"Web Browser");
			}
		}

		/// <summary>
		/// Unlike the favourites definition, the long description here differs from the short one.
		/// </summary>
		public override string LongDescription
		{
			get
			{
				return StringTranslator.T(
					"Provides easy access to the links in the web page you are viewing.",
					"Web Browser");
			}
		}

		public override string CommandDescription
		{
			get
			{
				return StringTranslator.T(
					"Activate the link in the web browser.",
					"Web Browser");
			}
		}

		public override CommandCategory Category => CommandCategories.WebBrowserLinks;

		public override AutoContentPageCommandDefinition PageCommandDefinition => MoreLinksCommandDefinition.Instance;

		/// <summary>
		/// Each read builds a new LibrarySymbol rather than returning a stored one.
		/// </summary>
		public override ISymbol Image => new LibrarySymbol("[GRID3X]link.wmf");
	}
}
