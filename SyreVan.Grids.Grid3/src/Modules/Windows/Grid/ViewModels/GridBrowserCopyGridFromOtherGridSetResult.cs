/*
 * A grid thumbnail that can be selected, where the selection state is kept by the caller through
 * delegates instead of a field, so one outside store can decide which thumbnails count as
 * selected.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class GridBrowserCopyGridFromOtherGridSetResult : GridThumbnailViewModel, ISelectable
{
    readonly Func<GridBrowserCopyGridFromOtherGridSetResult, bool> _getSelected;
    readonly Action<GridBrowserCopyGridFromOtherGridSetResult, bool> _setSelected;

    public GridBrowserCopyGridFromOtherGridSetResult(GridContainer gridContainer, GridSetViewModel parent,
                                                     Func<GridBrowserCopyGridFromOtherGridSetResult, bool> getSelected = null,
                                                     Action<GridBrowserCopyGridFromOtherGridSetResult, bool> setSelected = null)
        : base(gridContainer, parent)
    {
        _getSelected = getSelected;
        _setSelected = setSelected;
    }

    public bool IsSelected
    {
        // With no getter delegate, the item always reads as not selected.
        get => _getSelected?.Invoke(this) ?? false;
        set
        {
            // Without a setter delegate the value is dropped, yet the change is still announced,
            // so bindings re-read IsSelected and see the getter's answer.
            _setSelected?.Invoke(this, value);
            NotifyOfPropertyChange(nameof(IsSelected));
        }
    }
}
