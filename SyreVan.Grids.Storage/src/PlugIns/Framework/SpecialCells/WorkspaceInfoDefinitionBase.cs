/*
 * Base for workspace cell definitions; it fixes the cell type, requests a wide thumbnail and gives
 * no edit-mode text by default.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells
{
	public abstract class WorkspaceInfoDefinitionBase : SpecialCellInfoDefinitionBase, IWorkspaceInfoDefinition
	{
		public virtual string EditModeText => null;

		public override CellType CellType => CellType.Workspace;

		public override bool HasWideThumbnail => true;
	}
}
