/*
 * Defines the web favourites auto-content cell as one shared definition. It carries the subtype
 * key "WebBrowser.Favourites", three translated texts, the favourites command category, a star
 * symbol and MoreFavouritesCommandDefinition.Instance as its page command. The private constructor
 * makes Instance the only object of this type.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells
{
	public class FavouritesAutoContentInfo : AutoContentInfoDefinitionBase
	{
		public static readonly FavouritesAutoContentInfo Instance = new FavouritesAutoContentInfo();

		private FavouritesAutoContentInfo() { }

		public override string CellSubType => "WebBrowser.Favourites";

		public override string DisplayName
		{
			get
			{
				// Every text in this class passes the same second argument, "Web Browser", to
				// StringTranslator.T.
				return StringTranslator.T(
					"Web favourites",
					"Web Browser");
			}
		}

		public override string ShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Shows your favourite web pages.",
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
					"Shows your favourite web pages.",
					"Web Browser");
			}
		}

		public override string CommandDescription
		{
			get
			{
				return StringTranslator.T(
					"Open the page in the web browser.",
					"Web Browser");
			}
		}

		public override CommandCategory Category => CommandCategories.WebBrowserFavourites;

		public override AutoContentPageCommandDefinition PageCommandDefinition => MoreFavouritesCommandDefinition.Instance;

		/// <summary>
		/// Each read builds a new LibrarySymbol rather than returning a stored one.
		/// </summary>
		public override ISymbol Image => new LibrarySymbol("[GRID3X]star.wmf");
	}
}
