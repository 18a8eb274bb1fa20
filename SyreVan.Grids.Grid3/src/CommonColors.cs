using SyreVan.Common;

namespace SyreVan.Grids.Grid3
{
    /// <summary>
    /// Holds the common colors in use by the Grid Player.
    /// </summary>
    internal static class CommonColors
    {
        public static readonly Color FolderBackgroundColor = Color.FromRgb(24, 104, 167);
    }
}
