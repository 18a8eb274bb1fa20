/*
 * Mutable value type holding four edge lengths. Copies are independent, so changing a side on a
 * copy leaves the original unchanged.
 */
using System.Windows;

namespace SyreVan.Grids.Grid3.Framework.UI
{
	public struct LayoutThickness
	{
		public double Left { get; set; }

		public double Top { get; set; }

		public double Right { get; set; }

		public double Bottom { get; set; }

		public LayoutThickness(double left, double top, double right, double bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		/// <summary>
		/// Sets all four sides to one length, e.g. 5 gives (5, 5, 5, 5).
		/// </summary>
		public LayoutThickness(double uniformLength)
			=> (this.Left, this.Top, this.Right, this.Bottom) = (uniformLength, uniformLength, uniformLength, uniformLength);
	}
}
