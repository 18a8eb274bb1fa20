/*
 * Defines a fixed palette of named RGB colours and arranges 24 of them into a layout of two rows
 * of twelve. WhiteSmoke, Seafoam and OrangePeel are defined but appear in neither row of All.
 * Callers that lay the palette out use Columns as the row width.
 */
using SyreVan.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public static class CommandColors
	{
		public static Color Fern = Color.FromRgb(97, 189, 109);
		public static Color MountainMeadow = Color.FromRgb(26, 188, 156);

		public static Color PictonBlue = Color.FromRgb(84, 172, 210);
		public static Color Mariner = Color.FromRgb(44, 130, 201);

		public static Color Wisteria = Color.FromRgb(147, 101, 184);
		public static Color Chambray = Color.FromRgb(71, 85, 119);

		public static Color ChateauGreen = Color.FromRgb(65, 168, 95);
		public static Color PersianGreen = Color.FromRgb(0, 168, 133);

		public static Color CuriousBlue = Color.FromRgb(61, 142, 185);
		public static Color Denim = Color.FromRgb(41, 105, 176);

		public static Color BlueGem = Color.FromRgb(85, 57, 130);
		public static Color BlueWhale = Color.FromRgb(40, 50, 78);

		public static Color Energy = Color.FromRgb(247, 218, 100);
		public static Color NeonCarrot = Color.FromRgb(251, 160, 38);

		public static Color TerraCotta = Color.FromRgb(235, 107, 86);
		public static Color Cinnabar = Color.FromRgb(225, 73, 56);

		public static Color AlmondFrost = Color.FromRgb(163, 143, 132);
		public static Color WhiteSmoke = Color.FromRgb(239, 239, 239);

		public static Color Turbo = Color.FromRgb(250, 197, 28);
		public static Color Sun = Color.FromRgb(243, 121, 52);

		public static Color Valencia = Color.FromRgb(209, 72, 65);
		public static Color WellRead = Color.FromRgb(184, 49, 47);

		public static Color IronGray = Color.FromRgb(117, 112, 107);
		public static Color Seafoam = Color.FromRgb(41, 178, 161);
		public static Color Iron = Color.FromRgb(209, 213, 216);
		public static Color Black = Color.FromRgb(0, 0, 0);

		public static Color OrangePeel = Color.FromRgb(255, 153, 0);

		/// <summary>
		/// Builds new arrays from the current field values on every access, so a caller can change
		/// the returned arrays without affecting other callers.
		/// </summary>
		public static Color[][] All => new Color[][]
		{
			new Color[]{WellRead, Valencia, Cinnabar, TerraCotta, Sun, NeonCarrot, Turbo, Energy, Fern, ChateauGreen, PersianGreen, MountainMeadow},
			new Color[]{PictonBlue, CuriousBlue, Mariner, Denim, Wisteria, BlueGem, BlueWhale, Chambray, IronGray, AlmondFrost, Iron, Black}
		};

		/// <summary>
		/// Must equal the length of each row in All, which is 12 in both rows.
		/// </summary>
		public static int Columns => 12;
	}
}
