/*
 * Base for cells that navigate auto content rather than show an item. Subclasses build the
 * commands that match an auto content type.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	public abstract class AutoContentNavigatorCellContent : CellContent
	{
		public abstract IEnumerable<Command> GetCommands(string autoContentType);

		public override bool IsAutoContentNavigator
		{
			get { return true; }
		}

		protected AutoContentNavigatorCellContent(string caption, ISymbol image)
			: base(caption, image)
		{
		}
	}
}
