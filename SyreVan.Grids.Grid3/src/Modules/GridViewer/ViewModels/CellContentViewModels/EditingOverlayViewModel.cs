/*
 * Describes the badge shown over a special cell while editing: a symbol plus foreground and
 * background colours taken from the plug-in definition that declares the cell's type and sub type.
 * Create finds that definition, and the constructor picks the colours by cell type and swaps the
 * symbol for a warning symbol when the plug-in is unavailable.
 */
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns;
using SyreVan.Grids.Grid3.Xml;
using SyreVan.Grids.Storage.Grid3.CellMacrosCache;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.Cells;
using SyreVan.Symbols;

#pragma warning disable 618

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels
{
	public class EditingOverlayViewModel
	{
		public ISymbol Image { get; }
		public int[] OverlayOrderNumbers { get; }
		public Color Foreground { get; }
		public Color Background { get; }

		public static EditingOverlayViewModel Create( CellType cellType, string cellSubType )
		{
			if( cellType == CellType.Normal )
			{
				return null;
			}

			// Normal cells get no overlay. First throws if no definition declares this type and
			// sub type, and Single throws if that definition returns more than one entry.
			var definition = GridApp.PlugInDefinitions.First( p => p.GetSpecialCellInfo( cellType, cellSubType ).Any() );
			return new EditingOverlayViewModel( definition.GetSpecialCellInfo( cellType, cellSubType ).Single(), definition.IsPlugInAvailable );
		}

		public EditingOverlayViewModel( ISymbol image, int[] orderNumbers, Color foreground )
		{
			Image = image;
			OverlayOrderNumbers = orderNumbers;
			Background = Colors.White;
			Foreground = foreground;
		}

		public EditingOverlayViewModel( ISpecialCellInfoDefinition specialCellInfo, bool isAvailable = true )
		{
			Image = isAvailable ? GetOverlayImage( specialCellInfo ) : new LibrarySymbol( "[GRID3X]exclamation.wmf" );

			// Workspace and auto-content cells use the category colour as background with white
			// text, and live cells the reverse; any other type leaves both colours at their
			// default.
			switch( specialCellInfo.CellType )
			{
				case CellType.MultiIconWorkspace:
				case CellType.AutoContent:
					Background = specialCellInfo.Category.DefaultColour;
					Foreground = Colors.White;
					break;
				case CellType.LiveCell:
					Background = Colors.White;
					Foreground = specialCellInfo.Category.DefaultColour;
					break;
			}
		}

		public static ISymbol GetOverlayImage( ISpecialCellInfoDefinition specialCellInfo )
		{
			switch( specialCellInfo.CellType )
			{
				case CellType.MultiIconWorkspace:
					return new LibrarySymbol( "[GRID3X]edit.wmf" );
				case CellType.AutoContent:
					return specialCellInfo.Image;
				case CellType.LiveCell:
					// The cast throws for live cell info that does not implement
					// ILiveCellInfoDefinition; an unlisted live cell kind or cell type throws
					// NotImplementedException.
					var liveCellType = ( ( ILiveCellInfoDefinition )specialCellInfo ).LiveCellType;
					switch( liveCellType )
					{
						case LiveCellType.Refreshable:
							return new LibrarySymbol( "[GRID3X]live_refresh.wmf" );
						case LiveCellType.List:
							return new LibrarySymbol( "[GRID3X]live_list.wmf" );
						case LiveCellType.Unknown:
							return specialCellInfo.Image;
						default:
							throw new System.NotImplementedException();
					}
				default:
					throw new System.NotImplementedException();
			}
		}
	}
}
