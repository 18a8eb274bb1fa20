/*
 * Orders auto replace items by original phrase with a culture-aware comparer; an item with an
 * empty original is placed by comparing the selected item's original, supplied by a callback,
 * against the other item.
 */
using System;
using System.Collections;

namespace SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels
{
	class AutoReplacementComparer : IComparer
	{
		readonly System.StringComparer _stringComparer;
		readonly Func<string> _getSelectedItem;

		public AutoReplacementComparer(System.StringComparer stringComparer, Func<string> getSelectedItem)
		{
			_stringComparer = stringComparer;
			_getSelectedItem = getSelectedItem;
		}

		public int Compare(object x, object y)
		{
			string x1 = ((AutoReplacementViewModel)x).Original;
			string y1 = ((AutoReplacementViewModel)y).Original;
			if (string.IsNullOrEmpty(x1))
			{
				if (string.IsNullOrEmpty(y1))
				{
					return 0;
				}
				// Shifted by one toward "after": when the comparer returns -1, 0 or 1, the result
				// is 0, 1 or 2, so the empty item is not placed before y.
				return _stringComparer.Compare(_getSelectedItem(), y1) + 1;
			}
			if (string.IsNullOrEmpty(y1))
			{
				return -(_stringComparer.Compare(_getSelectedItem(), x1) + 1);
			}
			return _stringComparer.Compare(x1, y1);
		}
	}
}
