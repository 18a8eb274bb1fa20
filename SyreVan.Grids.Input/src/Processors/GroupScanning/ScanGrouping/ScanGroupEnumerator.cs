/*
 * Walks a list of scan groups cyclically in either direction, deselecting the group it leaves and
 * selecting the one it lands on. Index -1 means no move yet. A net step count, raised by MoveNext
 * and lowered by MovePrevious, ends the walk once it exceeds the allowed passes.
 */
using System;
using SyreVan.Grids.Input.Util;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping {
	public class ScanGroupEnumerator : IBidirectionalEnumerator<IScanGroup> {
		private readonly ScanGroupCollection _scanGroups;
		private readonly int _maximumScans;
		private int _currentIndex;
		private int _cumulativeIndex;

		public IScanGroup Current {
			get { return _currentIndex == -1 ? null : _scanGroups[_currentIndex]; }
		}

		object System.Collections.IEnumerator.Current {
			get { return Current; }
		}

		public ScanGroupEnumerator(ScanGroupCollection scanGroups, int maximumScans) {
			_scanGroups = scanGroups;
			_maximumScans = maximumScans;
			_currentIndex = -1;
			_cumulativeIndex = 0;
		}

		private bool HasReachedMaximumScans {
			// Zero or negative means unlimited. Example: 3 groups, 2 passes: the seventh net
			// MoveNext gives 7 > 6, lands without selecting and returns false.
			get { return _maximumScans > 0 && Math.Abs(_cumulativeIndex) > _maximumScans * _scanGroups.Count; }
		}

		private void ChangeIndex(int newIndex) {
			// Deselection
			if(Current != null) {
				Current.OnDeselected();
			}

			// Selection
			_currentIndex = newIndex;
			if(Current != null && !HasReachedMaximumScans) {
				Current.OnSelected();
			}
		}

		public bool MovePrevious() {
			_cumulativeIndex--;
			ChangeIndex(GetPreviousIndex());
			return !HasReachedMaximumScans;
		}

		public IScanGroup PeekPrevious() {
			return _scanGroups[GetPreviousIndex()];
		}

		private int GetPreviousIndex() {
			// From the start position the first step back wraps to the last group: with 3 groups,
			// -1 becomes 0, then -1, then 2.
			int index = _currentIndex == -1 ? 0 : _currentIndex;
			index--;
			int count = _scanGroups.Count;
			if(count == 0) {
				return _currentIndex;
			}
			while(index < 0) {
				index += count;
			}
			return index;
		}

		public bool MoveNext() {
			_cumulativeIndex++;
			ChangeIndex(GetNextIndex());
			return !HasReachedMaximumScans;
		}

		public IScanGroup PeekNext() {
			return _scanGroups[GetNextIndex()];
		}

		private int GetNextIndex() {
			int index = _currentIndex;
			int count = _scanGroups.Count;
			if(count == 0) {
				return index;
			}

			index++;
			while(index >= count) {
				index -= count;
			}
			return index;
		}

		public void Reset() {
			_currentIndex = -1;
			_cumulativeIndex = 0;
		}

		public void Dispose() {
		}
	}
}
