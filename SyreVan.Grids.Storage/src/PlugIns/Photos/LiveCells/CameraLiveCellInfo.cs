/*
 * Describes the camera live cell type as a singleton created when the class initialises. It gives
 * a subtype key, translated names and descriptions, the camera category, a picture and the viewer
 * live cell type.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.LiveCells
{
	public class CameraLiveCellInfo : LiveCellInfoDefinitionBase
	{
		public static readonly CameraLiveCellInfo Instance = new CameraLiveCellInfo();

		private CameraLiveCellInfo() {}

		/// <summary>
		/// Subtype key that identifies this kind of live cell.
		/// </summary>
		public override string CellSubType
		{
			get { return "Camera"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Camera cell", "Live Cell Types" ); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T( "Displays the view from your camera.", "Live Cell Types" ); }
		}

		public override string LongDescription
		{
			get { return StringTranslator.T( "Displays the view from your camera.", "Live Cell Types" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Camera; }
		}

		/// <summary>
		/// Each read allocates a new LibrarySymbol from the same reference string.
		/// </summary>
		public override ISymbol Image
		{
			get { return new LibrarySymbol( "[GRID3X]camera.wmf" ); }
		}

		public override LiveCellType LiveCellType
		{
			get { return LiveCellType.Viewer; }
		}

		/// <summary>
		/// Returning false stops the caption of a camera cell from being edited.
		/// </summary>
		public override bool IsCaptionEditable
		{
			get { return false; }
		}
	}
}
