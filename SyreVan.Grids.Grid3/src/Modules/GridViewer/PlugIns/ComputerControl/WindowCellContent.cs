/*
 * Cell content for a window, which uses the window's short title and icon as caption and image;
 * the caption-and-image constructor leaves Window null.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

class WindowCellContent : CellContentBase
{
    public IWindow Window { get; private set; }

    public WindowCellContent(IWindow window) : base(window.ShortTitle, window.Icon)
    {
        Window = window;
    }

    public WindowCellContent(string caption, Symbols.ISymbol image) : base(caption, image)
    {
    }
}
