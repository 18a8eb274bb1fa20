/*
 * Builds a palette from the CommandColors rows, following each row with a lighter copy and then a
 * lightest copy. The list is built once on first access and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Framework.UI
{
	public static class SharedPaletteColors
	{
		public static int ColorsWidth => CommandColors.Columns;

		private static List<Color> _colors;

		public static IEnumerable<Color> Colors
			=> _colors ??= CommandColors.All
				.SelectMany(r => r.Concat(r.Select(c => Lighten(c, false))).Concat(r.Select(c => Lighten(c, true))))
				.ToList();

		private static Color Lighten(Color color, bool more)
		{
			if (color == SyreVan.Common.Colors.Black)
			{
				return more
					? SyreVan.Common.Colors.White
					: SyreVan.Common.Colors.LightGray;
			}

			var brightenBy = more
				? 0.12
				: 0.4;
			Color.RGBtoHSL(color.R, color.G, color.B, out var hue, out var saturation, out var lightness);
			// Moves lightness toward 1 by keeping only a fraction of the remaining gap. With L =
			// 0.5, a factor of 0.4 gives 0.8 and 0.12 gives 0.94, so more = true is lighter.
			var brighterLightness = 1 - ((1 - lightness) * brightenBy);
			return Color.FromHSL(hue, saturation, brighterLightness);
		}
	}
}
