using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands;

public interface IPropertyWatch
{
    /// <summary>
    /// Object being watched
    /// </summary>
    INotifyPropertyChanged Source { get; set; }

    /// <summary>
    /// Starts watching this watched item and any child items
    /// </summary>
    IPropertyWatchTail GetTail();
}
