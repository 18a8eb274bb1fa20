/*
 * A browser tab that lists the grids of a grid set as searchable thumbnails, grouped by group
 * name. It can also show Home, Back and Keyboard jump entries and a jump-to-grid-by-name entry.
 * When a current grid is given, the tab takes thumbnails, a search bar and New/Copy buttons from
 * that grid's set. Without a current grid, only the command entries are shown. Choosing a
 * thumbnail hands a GridBrowserExistingGridResult to the window; choosing the by-name entry moves
 * to a page where a name is typed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class ExistingGridTabViewModel : BrowserTabViewModelBase
{
    readonly GridThumbnails _gridThumbnails;
    readonly GridViewModel _currentGrid;
    readonly bool _showSpecialJumpTargets;
    readonly ExistingGridTabButtonsViewModel _additionalButtons;

    /// <summary>
    /// Supplies the tab name and is passed into every result this tab creates.
    /// </summary>
    internal IGridNameCommandDefinition CommandDefinition { get; }

    public override string Name => CommandDefinition.DisplayName;
    public override ViewModelBase AdditionalButtons => _additionalButtons;
    public override bool CanScroll => false;

    /// <summary>Initialises a new instance of the <see cref="ExistingGridTabViewModel"/> class.</summary>
    public ExistingGridTabViewModel(BrowserWindowViewModelBase window, bool showSpecialJumpTargets, IGridNameCommandDefinition commandDefinition, GridViewModel currentGrid = null)
        : base(window)
    {
        CommandDefinition = commandDefinition;
        _showSpecialJumpTargets = showSpecialJumpTargets;
        // The assignment happens inside the condition. With no current grid, _gridThumbnails,
        // _additionalButtons and SearchBar are not set here, so Search later adds no thumbnails.
        if ((_currentGrid = currentGrid) != null)
        {
            var gridSet = _currentGrid.GridSet as GridSetViewModel;
            _gridThumbnails = AddDisposable(new GridThumbnails(gridSet));
            _additionalButtons = AddDisposable(new ExistingGridTabButtonsViewModel(this, gridSet, _currentGrid.Model.Grid));
            SearchBar = AddDisposable(new SearchBarViewModel(this, true));
        }

        // Groups use ordinal comparison, so group names that differ only in case form separate
        // groups.
        CreateGroupedItems()
            .SetGroupDescription(x => x.GroupName, StringComparison.Ordinal);

        // Fills the list once at construction, before the user has typed anything.
        Search(true);
    }

    /// <summary>Search</summary>
    /// <param name="cancellationToken">CancellationToken</param>
    protected override void Search(CancellationToken cancellationToken)
    {
        // With no search bar this is null, which the blank check below treats the same as empty
        // text.
        string searchText = SearchBar?.SearchText;

        // Command entries appear only for blank search text; any typed text shows matching
        // thumbnails alone.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            if (_showSpecialJumpTargets)
            {
                Items.Add(new GridBrowserCommandResult(StringTranslator.T("Home", "Grid Browser Window"), JumpHomeCommandDefinition.Instance));
                Items.Add(new GridBrowserCommandResult(StringTranslator.T("Back", "Grid Browser Window"), JumpBackCommandDefinition.Instance));
                Items.Add(new GridBrowserCommandResult(StringTranslator.T("Keyboard", "Grid Browser Window"), JumpToKeyboardGridCommandDefinition.Instance));
            }
            // The by-name entry is offered only when there is no current grid to browse.
            if (_currentGrid == null)
                Items.Add(new GridByNameBrowserCommandResult());
        }

        // Stops after the command entries when there is no thumbnail source.
        if (_gridThumbnails == null) return;
        // Filtering runs on a thread-pool task. The cancellation token and the per-item thumbnail
        // loader are handed to ResultPanel.Add.
        Task.Run(
            () =>
            {
                List<GridThumbnailViewModel> allGridThumbnails = _gridThumbnails.GetThumbnails().FilterBySearch(searchText);
                // NoSearchResults is updated only for non-blank text; a blank search leaves its
                // previous value.
                if (!string.IsNullOrWhiteSpace(searchText))
                    NoSearchResults = allGridThumbnails.Count == 0;

                ResultPanel.Add(cancellationToken, allGridThumbnails, GridThumbnailViewModel.LoadThumbnail);
            });
    }

    /// <summary>
    /// A by-name entry opens its page and returns Cancel. A thumbnail becomes the window's result
    /// and returns Continue. Any other result falls through to the base handling.
    /// </summary>
    internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
    {
        if (result is GridByNameBrowserCommandResult gridByNameResult)
        {
            GoToPage(new JumpToGridByNameTabViewModel(Window, gridByNameResult), false);
            return BrowserItemChosenResult.Cancel;
        }

        if (result is GridThumbnailViewModel gridThumbnail)
        {
            await Window.SetResult(new GridBrowserExistingGridResult(gridThumbnail.Model, CommandDefinition));
            return BrowserItemChosenResult.Continue;
        }

        return await base.BrowserItemChosen(result);
    }
}
