/*
 * Picks black for light colours (HSL lightness above 0.7) and white otherwise. Fully transparent
 * input counts as white, so it yields black.
 */
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Framework.UI
{
	public static class MonochromeColorUtility
	{
		public static Color Convert(Color color)
		{
			if (color.A == 0) // alpha channel
			{
				color = Colors.White;
			}

			Color.RGBtoHSL(color.R, color.G, color.B, out var hue, out _, out var lightness);
			return color switch
			{
				_ when lightness > 0.7 => Colors.Black,
				_ => Colors.White
			};
		}
	}
}
