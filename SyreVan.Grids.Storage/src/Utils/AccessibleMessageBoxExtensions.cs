/*
 * Lists the results a message box can return for a given button set, in the order the buttons are
 * named; each call returns a new array.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;

namespace SyreVan.Grids.Storage.Utils
{
    public static class AccessibleMessageBoxExtensions
    {
        public static IEnumerable<AccessibleMessageBoxResult> ToResults(this AccessibleMessageBoxButtons buttonOptions)
        {
	        switch (buttonOptions)
	        {
		        case AccessibleMessageBoxButtons.OKCancel:
			        return new[] { AccessibleMessageBoxResult.OK, AccessibleMessageBoxResult.Cancel };
				case AccessibleMessageBoxButtons.YesNo:
					return new[] { AccessibleMessageBoxResult.Yes, AccessibleMessageBoxResult.No };
				case AccessibleMessageBoxButtons.YesNoCancel:
					return new[] { AccessibleMessageBoxResult.Yes, AccessibleMessageBoxResult.No, AccessibleMessageBoxResult.Cancel };
				// Any button set not listed above yields just OK.
				default:
					return new[] { AccessibleMessageBoxResult.OK };
	        }
        }
    }
}
