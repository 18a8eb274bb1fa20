/*
 * Picks, in list order, the first grouper willing to split a group and returns its children,
 * appending a cancel entry when enabled.
 */
using System.Collections.Generic;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping {
	public class ScanGrouperCollection : List<IScanGrouper> {
		private readonly CancelScanViewModel _cancelScanUi;
		private readonly Highlighter _highlighter;
		private readonly bool _offerCancel;

		public ScanGrouperCollection(CancelScanViewModel cancelScanUi, Highlighter highlighter, bool offerCancel) {
			_cancelScanUi = cancelScanUi;
			_highlighter = highlighter;
			_offerCancel = offerCancel;
		}

		public IScanGroupCollection GroupTargets(IScanGroup group) {
			foreach(IScanGrouper scanGrouper in this) {
				// List order is priority: later groupers are consulted only if earlier ones
				// decline.
				if(scanGrouper.CanCreateChildGroups(group)) {
					IScanGroupCollection scanGroupCollection = scanGrouper.CreateChildGroups(group);
					if(_offerCancel) {
						scanGroupCollection.Add(new CancelScanGroup(_cancelScanUi, _highlighter));
					}
					return scanGroupCollection;
				}
			}
			// When no grouper applies, the group gets an empty collection with no cancel entry.
			return new ScanGroupCollection();
		}
	}
}
