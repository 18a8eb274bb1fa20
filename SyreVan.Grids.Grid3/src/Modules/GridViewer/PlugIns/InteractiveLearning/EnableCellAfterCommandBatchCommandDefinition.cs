/*
 * Defines a singleton command definition, identified as "internal.enablecell", that inherits all
 * behaviour from the auto-content indicator command definition and adds only its identifier.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.Commands;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning
{
	public class EnableCellAfterCommandBatchCommandDefinition : AutoContentIndicatorCommandDefinition
	{
		private static EnableCellAfterCommandBatchCommandDefinition _instance;

		/// <summary>
		/// The instance is built on the first read and then reused. The private constructor keeps
		/// callers from creating further instances.
		/// </summary>
		public static EnableCellAfterCommandBatchCommandDefinition Instance =>
			_instance ?? (_instance = new EnableCellAfterCommandBatchCommandDefinition());

		public override string ID => "internal.enablecell";

		private EnableCellAfterCommandBatchCommandDefinition()
		{
		}
	}
}
