/*
 * List of sibling scan groups that keeps the node it was built for; the parameterless constructor
 * leaves Parent null, and scanning uses a pass-limited enumerator.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping {
	public class ScanGroupCollection : List<IScanGroup>, IScanGroupCollection {
		private readonly IScanGroup _parent;

		public IScanGroup Parent {
			get { return _parent; }
		}

		public ScanGroupCollection() {
		}

		public ScanGroupCollection(IScanGroup parent, IEnumerable<IScanGroup> scanTargets)
			: base(scanTargets) {
			_parent = parent;
		}

		public ScanGroupEnumerator GetScanningEnumerator(int maximumScans) {
			return new ScanGroupEnumerator(this, maximumScans);
		}
	}
}
