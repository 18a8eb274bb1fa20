/*
 * A sea square that may hold a mine and counts its neighbouring mines. It starts hidden and raises
 * VisibilityChanged on every set, even when the value is unchanged.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;

class SeaSpace : BoardSpace
{
    private Visibility _visibility;
    
    public SeaSpace(int x, int y): base(x, y)
    {
        Visibility = Model.Visibility.Hidden; 
    }

    public event EventHandler VisibilityChanged;
    public bool IsMine { get; set; }
    public int NeighbouringMines { get; set; }
    public Visibility Visibility
    {
        get => _visibility; 
        set
        {
            _visibility = value;
            VisibilityChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
