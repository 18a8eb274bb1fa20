/*
 * Builds an index page of cells, each labelled with a range of leading letters, such as "A - C",
 * that jumps to a content page. When there are more distinct page captions than cells, captions
 * are picked at even steps and their ranges widened to cover the skipped pages.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	internal class AutoContentIndexPage : AutoContentPage
	{
		public AutoContentIndexPage(List<AutoContentPage> pages, int cellCount, CultureInfo cultureInfo)
		{
			// Pages with equal captions collapse to the first one, so its page index is the one
			// used later. The comparer reads Caption, which changes when LastItemKey is set later.
			var pageCaptions = pages.Select(p => new AutoContentPageCaption(p, cultureInfo)).Distinct(new AutoContentPageKeyEqualityComparer()).ToList();
			List<AutoContentPageCaption> captions;
			if (pageCaptions.Count <= cellCount)
			{
				captions = pageCaptions;
			}
			else
			{
				captions = new List<AutoContentPageCaption>();
				for (int i = 0; i < cellCount; i++)
				{
					// Example: with 10 captions and 4 cells, i gives indexes 0, 2, 5 and 7.
					int index = (int)((float)i * pageCaptions.Count() / cellCount);
					var caption = pageCaptions[index];

					if (i > 0)
					{
						if (index > 0)
						{
							// The previous chosen caption is widened to end at the last item of
							// the page just before this one. This mutates the shared caption
							// object and rebuilds its Caption.
							captions[i - 1].LastItemKey = GetItemKey(pageCaptions.ElementAt(index - 1).Page.GetItemsWithoutPaginators().Last(), cultureInfo);
						}
					}

					captions.Add(caption);
				}

				// The final caption is stretched to the last item of the last page.
				captions.Last().LastItemKey = GetItemKey(pages.Last().GetItemsWithoutPaginators().Last(), cultureInfo);
			}

			AddRange(captions.Select(x => new SelectIndexCellContent(x.Caption, pages.IndexOf(x.Page))));
		}

		public static string GetItemKey(CellContentBase item, CultureInfo cultureInfo)
		{
			// Gives the upper-cased first letter, using the given culture, or "#" for a null or
			// empty caption or a non-letter start. "apple" gives "A" and "3 pigs" gives "#".
			if (item.Caption == null || item.Caption.Length == 0)
			{
				return "#";
			}
			char c = item.Caption[0];
			if (char.IsLetter(c))
			{
				return cultureInfo.TextInfo.ToUpper(c).ToString();
			}
			return "#";
		}

		private class AutoContentPageCaption
		{
			private string _lastItemKey;
			public AutoContentPage Page { get; private set; }
			public string FirstItemKey { get; private set; }
			public string Caption { get; private set; }
			public string LastItemKey
			{
				get { return _lastItemKey; }
				set
				{
					_lastItemKey = value;
					// Keys "A" and "C" give "A - C", and equal keys give only "A".
					Caption = FirstItemKey == LastItemKey ? FirstItemKey : string.Format("{0} - {1}", FirstItemKey, LastItemKey);
				}
			}

			public AutoContentPageCaption(AutoContentPage page, CultureInfo cultureInfo)
			{
				this.Page = page;
				// FirstItemKey must be set before LastItemKey, because the setter reads it. First
				// and Last throw if the page has no real items.
				this.FirstItemKey = GetItemKey(page.GetItemsWithoutPaginators().First(), cultureInfo);
				this.LastItemKey = GetItemKey(page.GetItemsWithoutPaginators().Last(), cultureInfo);
			}
		}

		private class AutoContentPageKeyEqualityComparer : IEqualityComparer<AutoContentPageCaption>
		{
			public bool Equals(AutoContentPageCaption x, AutoContentPageCaption y)
			{
				return x.Caption == y.Caption;
			}

			public int GetHashCode(AutoContentPageCaption obj)
			{
				return obj.Caption.GetHashCode();
			}
		}
	}
}
