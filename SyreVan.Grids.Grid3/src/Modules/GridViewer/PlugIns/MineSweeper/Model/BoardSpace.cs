/*
 * Base for board spaces, holding a column and row fixed at construction.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;

public abstract class BoardSpace
{
    public int X { get; private set; }
    public int Y { get; private set; }
    
    public BoardSpace(int x, int y)
    {
        X = x;
        Y = y;
    }
}
