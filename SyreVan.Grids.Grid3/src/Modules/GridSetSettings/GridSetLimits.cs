/*
 * Limits the grid player analyser checks against; file sizes are compared in bytes.
 */
namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
	public class GridSetLimits
	{
		public int MaximumGridsPerGridSet
		{
			get;
			set;
		}

		public long MaximumGridSetFileSize
		{
			get;
			set;
		}

		public long MaximumFileSizePerGrid
		{
			get;
			set;
		}
	}
}
