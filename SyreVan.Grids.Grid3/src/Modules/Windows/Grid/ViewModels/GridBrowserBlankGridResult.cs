/*
 * Builds a blank grid inside an in-memory grid set that copies the real set's settings and cell
 * styles, so the grid can be previewed and resized in memory. Rows and Columns read and rewrite
 * the preview grid's definitions. Fabricator later creates the real grid in a target collection,
 * using the preview grid and NewName.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.IO.Memory;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using GridSet = SyreVan.Grids.Storage.Grid3.GridSet;

public class GridBrowserBlankGridResult : GridBrowserNewGridResult
{
    public GridViewModel ViewModel { get; }

    public int Rows
    {
        get => ViewModel.RowDefinitions.Count;
        // Each setter passes the other dimension's current count. For example, setting Rows to 4
        // on a 3x5 grid calls SetRowsAndColumns(ViewModel, 4, 5).
        set => GridTemplateFactory.SetRowsAndColumns(ViewModel, value, Columns);
    }

    public int Columns
    {
        get => ViewModel.ColumnDefinitions.Count;
        set => GridTemplateFactory.SetRowsAndColumns(ViewModel, Rows, value);
    }

    /// <summary>Initialises a new instance of the <see cref="GridBrowserBlankGridResult"/> class.</summary>
    public GridBrowserBlankGridResult(GridSet gridSet, Storage.Grid3.Grids.Grid currentGrid, IGridNameCommandDefinition commandDefinition) 
        : base(StringTranslator.T("Blank Grid", "Grid Editor"), commandDefinition)
    {
        var memoryGridSet = AddDisposable(new GridSet(new MemoryArchiveFolder()));
        memoryGridSet.Settings = gridSet.Settings;
        // Styles are added one by one, so the preview draws cells with the same styles as the real
        // set.
        foreach (var style in gridSet.CellStyles.Styles)
            memoryGridSet.CellStyles.Styles.Add(style);

        var gridSetVm = AddDisposable(new GridSetViewModel(memoryGridSet, GridEditorViewModelBase.CreateEditableGridViewModel));
        ViewModel = AddDisposable(GridTemplateFactory.CreateGrid(gridSetVm.Grids, StringTranslator.T("Blank Grid", "Grid Editor"), currentGrid));
        ImageSymbol = GridThumbnailStorage.LoadThumbnail(ViewModel.Model);
        Model = ViewModel.Model;
        // NewName is read when Fabricator runs, so it must be set first. The preview grid takes
        // the place that currentGrid held in the constructor, so Rows and Columns changes carry
        // over.
        Fabricator = grids => GridTemplateFactory.CreateGrid(grids, NewName, ViewModel.Model.Grid);
    }
}
