/*
 * Navigation button on the explorer grid that moves by a fixed page offset. A zero or negative
 * offset labels it 'Previous page' and a positive one 'Next page'. Hovering and activating both
 * jump to the target page. RefreshVisibility hides the button when the target falls outside the
 * page list.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings.Change;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    public class ChangePageButtonViewModel : PageNavigationButtonViewModel
    {
        private readonly int _pageDelta;

        public ChangePageButtonViewModel(GridExplorerViewModelBase explorerGridArea, ISymbol symbol,
                                         int pageDelta, GridCoordinates gridCoords)
            : base(explorerGridArea, symbol, gridCoords)
        {
            _pageDelta = pageDelta;
        }

        /// <summary>
        /// Returns null when the offset leaves the valid range. For example, current index 0 with
        /// delta -1 gives -1, and 3 pages with current index 2 and delta +1 gives 3; both are out
        /// of range.
        /// </summary>
        private GridExplorerGridPageViewModel GetPage()
        {
            int pageIndex = ExplorerGridArea.Pages.CurrentPageIndex + _pageDelta;
            return (pageIndex >= 0 && pageIndex < ExplorerGridArea.Pages.Count)
                       ? ExplorerGridArea.Pages[pageIndex]
                       : null;
        }

        public bool RefreshVisibility()
        {
            bool visible = GetPage() != null;

            // The return value reports whether visibility actually changed, so callers can react
            // only on a real change.
            if (visible == IsVisible)
            {
                return false;
            }

            IsVisible = visible;
            return true;
        }

        public override FolderPageViewModel GetDropPage(GridExplorerItemTargetViewModel item)
        {
            return GetPage();
        }

        public override Action OnHovered
        {
            get
            {
                // Action cannot return a task, so the hover caller does not wait for the page
                // change to finish.
                return async () =>
                {
                    await OnActivated();
                };
            }
        }

        public override async Task OnActivated()
        {
            ProgressStyle = CountdownIndicatorStyle.Collapse;

            var page = GetPage();
            if (page != null)
            {
                await ExplorerGridArea.Pages.SetCurrentPage(page, true);
            }
            else
            {
                // With no target page, activation closes the open folder instead of moving.
                await ExplorerGridArea.Pages.SetActiveFolder(null);
            }
        }

        public override string Name
        {
            get
            {
                return _pageDelta <= 0
                           ? StringTranslator.T("Previous page", "Grid Explorer")
                           : StringTranslator.T("Next page", "Grid Explorer");
            }
            // The name is derived from the offset, so assigned values are ignored.
            set
            {
                ;
            }
        }
    }
}
