/*
 * A page of auto content cells, held as a list. Real items can be read apart from navigator and
 * empty cells, a More or Back cell can be added, and the page can be padded with empty cells up to
 * a size.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	internal class AutoContentPage : List<CellContentBase>
	{
		public IEnumerable<CellContentBase> GetItemsWithoutPaginators()
		{
			return this.Where(x => !(x is AutoContentNavigatorCellContent) && !(x is EmptyCellContent));
		}

		public void AddNavigationItem(bool isLastPage)
		{
			Add(new AutoContentPageNavigatorCellContent(isLastPage ? AutoContentPageDirection.Reset : AutoContentPageDirection.Forward));
		}
	
		public void FillPage(int itemsCount, CellContentBase optionalLastPageItem)
		{
			while (Count < itemsCount)
			{
				Add(optionalLastPageItem ?? EmptyCellContent.Instance);

				// The optional item fills only the first free slot. If the page is already full,
				// it is not added.
				optionalLastPageItem = null;
			}
		}

		public AutoContentPage()
		{
		}

		public AutoContentPage(IEnumerable<CellContentBase> collection)
			: base(collection)
		{
		}
	}
}
