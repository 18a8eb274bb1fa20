/*
 * Scales font sizes by 96/72 into Grid 3 and by 72/96 back, so 12 becomes 16.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common
{
	internal static class FontSizeConverter
	{
		private const double Ppi = 72.0;
		private const double Dpi = 96.0;

		public static double Convert(double g2FontSize) => g2FontSize * Dpi / Ppi;
		public static double ConvertBack(double g3FontSize) => g3FontSize * Ppi / Dpi;
	}
}
