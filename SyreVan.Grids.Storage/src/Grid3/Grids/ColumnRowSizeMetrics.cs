/*
 * Maps each ColumnRowSize to a number relative to Medium at 1, so a Large size is 1.66 times a
 * Medium one. Any value not listed throws ArgumentOutOfRangeException.
 */
using System;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public static class ColumnRowSizeMetrics
	{
		public static double GetMetric(this ColumnRowSize size)
		{
			switch (size)
			{
				case ColumnRowSize.ExtraSmall:
					return 0.33;

				case ColumnRowSize.Small:
					return 0.66;

				case ColumnRowSize.Medium:
					return 1;

				case ColumnRowSize.Large:
					return 1.66;

				case ColumnRowSize.ExtraLarge:
					return 2.5;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
