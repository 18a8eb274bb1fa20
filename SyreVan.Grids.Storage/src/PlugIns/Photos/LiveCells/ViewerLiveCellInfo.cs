/*
 * Describes the photo viewer live cell type as a singleton created at class initialisation. It
 * supplies a subtype key, translated texts, the photos category, a sort position, a picture and
 * the viewer live cell type.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.LiveCells
{
	public class ViewerLiveCellInfo : LiveCellInfoDefinitionBase
	{
		public static readonly ViewerLiveCellInfo Instance = new ViewerLiveCellInfo();

		private ViewerLiveCellInfo() {}

		public override string CellSubType
		{
			get { return "Photos"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Photo viewer cell", "Live Cell Types" ); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T( "Displays photographs and pictures.", "Live Cell Types" ); }
		}

		public override string LongDescription
		{
			get { return StringTranslator.T( "Displays photographs and pictures.", "Live Cell Types" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		/// <summary>
		/// This is the only cell type in the document that overrides SortOrder, here with -2.
		/// </summary>
		public override int SortOrder
		{
			get { return -2; }
		}

		public override LiveCellType LiveCellType
		{
			get { return LiveCellType.Viewer; }
		}

		/// <summary>
		/// Each read builds a fresh LibrarySymbol for the same reference.
		/// </summary>
		public override ISymbol Image
		{
			get { return new LibrarySymbol( "[GRID3X]photo.wmf" ); }
		}

		/// <summary>
		/// Caption editing is disabled for this cell type.
		/// </summary>
		public override bool IsCaptionEditable
		{
			get { return false; }
		}
	}
}
