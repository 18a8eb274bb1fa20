/*
 * Defines a singleton command definition, identified as "internal.disablecell", that inherits all
 * behaviour from the auto-content indicator command definition and adds only its identifier.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.Commands;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning
{
	public class DisableCellDuringCommandBatchCommandDefinition : AutoContentIndicatorCommandDefinition
	{
		private static DisableCellDuringCommandBatchCommandDefinition _instance;

		/// <summary>
		/// The instance is built on the first read and then reused. The private constructor leaves
		/// this property as the only way to get one.
		/// </summary>
		public static DisableCellDuringCommandBatchCommandDefinition Instance =>
			_instance ?? (_instance = new DisableCellDuringCommandBatchCommandDefinition());

		public override string ID => "internal.disablecell";

		private DisableCellDuringCommandBatchCommandDefinition()
		{
		}
	}
}
