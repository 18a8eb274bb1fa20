/*
 * Yields the groupers for a scanning setup in priority order: block grouper first when enabled,
 * then the row/column grouper before the per-cell one.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping {
	public static class ScanGrouperFactory {
		public static IEnumerable<IScanGrouper> GetScanGroupers(bool blockScan, CellScanningOrder scanningOrder) {
			if(blockScan) {
				yield return new BlockScanGrouper();
			}

			switch(scanningOrder) {
				case CellScanningOrder.Progression:
				case CellScanningOrder.VerticalProgression:
					yield return new SimpleScanGrouper(scanningOrder);
					break;
				case CellScanningOrder.ColumnsThenRows:
				case CellScanningOrder.RowsThenColumns:
					yield return new RowColumnScanGrouper(scanningOrder);
					yield return new SimpleScanGrouper(scanningOrder);
					break;
				default:
					// Being an iterator, this throws only when enumerated, after any block grouper
					// was yielded.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
