/*
 * A category entry for one grid set inside a folder listing, shown by thumbnail and background
 * colour without a caption. Read and OpenGridSet each create a short-lived
 * GridSetArchiveCollection for the stored user, look up the set, and dispose the collection when
 * the method returns.
 */
using System.IO;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Serialization;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
using GridSet = SyreVan.Grids.Storage.Grid3.GridSet;

public class GridSetCategoryResultViewModel : CategoryResultViewModelBase
{
    readonly UserViewModel _user;

    public GridSetItemViewModel GridSetItemViewModel { get; }
    public Common.Color BackgroundColour { get; }
    public GridSetSettings Settings { get; }

    /// <summary>Initialises a new instance of the <see cref="GridSetCategoryResultViewModel"/> class.</summary>
    public GridSetCategoryResultViewModel(GridSetItemViewModel gridSetItemViewModel, UserViewModel user,
                                          GridSetFolderCategoryResultViewModel parent, string folderGroupName)
        : base(gridSetItemViewModel.Name, gridSetItemViewModel.Model.Name, gridSetItemViewModel.Model.Name, 0, gridSetItemViewModel.Thumbnail, parent, folderGroupName)
    {
        _user = user;
        GridSetItemViewModel = gridSetItemViewModel;
        BackgroundColour = gridSetItemViewModel.BackgroundColour;
        // Falls back to default settings, so Settings is never null for callers.
        Settings = gridSetItemViewModel.GridSetSettings ?? new GridSetSettings();
    }

    public Stream Read()
    {
        // The collection is disposed when the method returns; the caller owns the returned stream
        // and must dispose it.
        using var gridSetArchiveCollection = new GridSetArchiveCollection(_user);
        // The entry is found by the FullName kept in the base class, not by the item's model.
        return gridSetArchiveCollection.GetGridSetEntry(FullName).Read();
    }

    /// <summary>Open the grid set of the item</summary>
    /// <param name="archiveMode">The mode to open the grid set in</param>
    /// <param name="bypassGridSetLicenceCheck">Set to <b>true</b> to bypass license checking for creation of the grid set archive</param>
    /// <returns>The opened grid set</returns>
    public GridSet OpenGridSet(ArchiveMode archiveMode = ArchiveMode.ReadOnly, bool bypassGridSetLicenceCheck = false)
    {
        using var gridSetArchiveCollection = new GridSetArchiveCollection(_user);
        // Opens read-only unless a caller asks otherwise; the licence-check bypass is passed
        // through unchanged.
        return gridSetArchiveCollection.OpenGridSet(GridSetItemViewModel.Model, archiveMode, bypassGridSetLicenceCheck);
    }

    public override bool ShowCaption => false;
}
