/*
 * Base for live-cell definitions; it fixes the cell type and defaults to an info cell with an
 * editable caption, no symbolised preview and no parameters.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells
{
	public abstract class LiveCellInfoDefinitionBase : SpecialCellInfoDefinitionBase, ILiveCellInfoDefinition
	{
		public override CellType CellType => CellType.LiveCell;

		public virtual LiveCellType LiveCellType => LiveCellType.Info;

		public virtual bool IsCaptionEditable => true;

		public virtual bool SymbolizeCommandPreview => false;

		public virtual IEnumerable<ParameterDefinition> ParameterDefinitions => Enumerable.Empty<ParameterDefinition>();
	}
}
