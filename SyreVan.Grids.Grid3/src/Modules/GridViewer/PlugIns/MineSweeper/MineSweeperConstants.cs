/*
 * Holds the string IDs, mine ratio and library symbols that the mine sweeper plug-in uses.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper
{
	using SyreVan.Symbols;

	/// <summary>
	/// A list of constants used in the mine sweeper plug-in.
	/// </summary>
	internal static class MineSweeperConstants
	{
		public const string MineSweeperPlugInId = "MineSweeper";
		public const string MineSweeperSeaId = "MineSweeperSea";
		public const string MineCountLiveCellID = "MineSweeper.Count";
		public const string MineSweeperNewGameCommandId = "MineSweeper.NewGame";
		/// <summary>
		/// For a board of 100 cells, this ratio gives 20 mines.
		/// </summary>
		internal const double MineRatio = 0.20; // 20% of the cells will be mines
		public static class Symbols
		{
			/// <summary>
			/// Builds a new symbol on each call from the count's text, so a count of 3 gives the
			/// path [GRID3X]3.wmf.
			/// </summary>
			public static LibrarySymbol GetNumberSymbol(int count) => new LibrarySymbol($"[GRID3X]{count.ToString()}.wmf");
			/// <summary>
			/// Unlike GetNumberSymbol, each of these static fields holds one shared instance that
			/// is created once for the class.
			/// </summary>
			public static LibrarySymbol Mine = new LibrarySymbol("[GRID3X]settings-1.wmf");
			public static LibrarySymbol Flag = new LibrarySymbol("[GRID3X]flag.wmf");
			public static LibrarySymbol Question = new LibrarySymbol("[GRID3X]question.wmf");
			public static LibrarySymbol NewGame = new LibrarySymbol("[GRID3X]verb-modify.wmf");
			public static LibrarySymbol Victory = new LibrarySymbol("[GRID3X]star.wmf");
		}
	}
}
