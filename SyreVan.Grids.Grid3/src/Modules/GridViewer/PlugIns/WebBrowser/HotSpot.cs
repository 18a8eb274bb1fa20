/*
 * A hotspot is a page element paired with its text, its client-rectangle bounds and an optional
 * selector. Equality and hashing use Element, Text and Selector but not Bounds, so the same
 * element at a new position still counts as equal.
 */
using SyreVan.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public sealed class HotSpot : ISpatiallyNavigable
  {
    public HtmlElementReference Element { get; }

		public string Text { get; }

    public Int32Rect Bounds { get; }

		public string Selector { get; }

		public static async Task<HotSpot> FromElementAsync(IWebBrowserControl webBrowser, HtmlElementReference element)
    {
			// Two sequential browser calls: the text is fetched first, then the bounds. Selector
			// stays null.
			return new HotSpot(element, await webBrowser.GetHotSpotAutoContentTextAsync(element), await webBrowser.GetElementClientRectAsync(element));
		}

    public HotSpot(HtmlElementReference element, string text, Int32Rect bounds, string selector = null)
    {
      Element = element;
			Text = text;
      Bounds = bounds;
			Selector = selector;
		}

    public override bool Equals(object obj)
    {
      var reference = obj as HotSpot;
			return reference != null && EqualityComparer<HtmlElementReference>.Default.Equals(Element, reference.Element) &&
						 Text == reference.Text &&
						 Selector == reference.Selector;
    }

    public override int GetHashCode()
    {
      var hashCode = 338083469;
			hashCode = hashCode * -1521134295 + EqualityComparer<HtmlElementReference>.Default.GetHashCode(Element);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
			// Null and empty selectors add nothing to the hash. Equals still tells them apart,
			// which is allowed because equal objects still hash alike.
			if (!string.IsNullOrEmpty(Selector))
			{
				hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Selector);
			}

			return hashCode;
    }

    public static bool operator ==(HotSpot spot1, HotSpot spot2)
    {
      // The default comparer handles nulls, so two null hotspots compare equal.
      return EqualityComparer<HotSpot>.Default.Equals(spot1, spot2);
    }

    public static bool operator !=(HotSpot spot1, HotSpot spot2)
    {
      return !(spot1 == spot2);
    }
  }
}
