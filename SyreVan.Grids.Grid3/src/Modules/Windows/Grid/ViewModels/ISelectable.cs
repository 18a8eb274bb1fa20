/*
 * Contract for an item that exposes a settable IsSelected flag.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
