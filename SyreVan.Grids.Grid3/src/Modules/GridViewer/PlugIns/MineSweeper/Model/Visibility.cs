/*
 * How a minesweeper square appears to the player.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;

internal enum Visibility
{
    Hidden,
    Revealed,
    Flagged,
}
