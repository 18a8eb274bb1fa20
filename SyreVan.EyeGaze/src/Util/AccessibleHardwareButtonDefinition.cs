/*
 * Plain data for one hardware button: its index, bounds, features and the indices of its LEDs.
 */
using System.Collections.Generic;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Util
{
	public class AccessibleHardwareButtonDefinition
	{
		public int Index { get; set; }

		public Rect Bounds { get; set; }

		public AccessibleButtonFeatures Features { get; set; }

		public List<int> Leds { get; set; }
	}
}
