/*
 * Describes the whiteboard viewer live cell through a single static instance. It gives the cell's
 * subtype, translated texts, image and category. Through IOfflineWebBrowserLiveCellInfo it also
 * gives the HTML entry page, the cache folder name and the query keys used to host the whiteboard
 * page. Those keys hold the same text as the query keys on the pen thickness and pen colour
 * commands.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.LiveCells
{
	public class WhiteboardLiveCellInfo : LiveCellInfoDefinitionBase, IOfflineWebBrowserLiveCellInfo
    {
		/// <summary>
		/// Private, so the static Instance field is the only instance.
		/// </summary>
		private WhiteboardLiveCellInfo()
		{
		}

		public override string CellSubType
		{
			get { return "OfflineWebBrowser.Whiteboard"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Whiteboard viewer", "Live Cell Types"); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T("Displays the whiteboard. Touch access only.", "Live Cell Types"); }
		}

		public override string LongDescription
		{
			// Returns the short description, so both places show the same translated sentence.
			get { return ShortDescription; }
		}

		public override ISymbol Image
		{
			// Builds a new LibrarySymbol on every read.
			get { return new LibrarySymbol("[GRID3X]whiteboard.emf"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Whiteboard; }
		}

		public override bool HasWideThumbnail
		{
			get { return true; }
		}

		public override LiveCellType LiveCellType
		{
			get { return LiveCellType.Viewer; }
		}

		public override bool IsCaptionEditable
		{
			get { return false; }
		}

		public string EntryPoint
		{
			get { return "Whiteboard/index.html"; }
		}

		public string CacheFolderName
		{
			get { return "WhiteboardControlCache"; }
		}

		public string[] QueryParameters
		{
			// Builds a new array on every read, so a caller that changes it does not affect later
			// reads; width comes first, then colour.
			get { return new string[] { "penWidth", "penColor" }; }
		}

		public static readonly WhiteboardLiveCellInfo Instance = new WhiteboardLiveCellInfo();
    }
}
