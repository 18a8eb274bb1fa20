/*
 * Drives the tab that browses other grid sets so their grids can be copied into the current one.
 * While the user is navigating folders and users, the tab hides the current grid set and allows
 * single selection. Once inside a grid set, it opens that set read-only, lists its grids as
 * thumbnails filtered by the search text, allows multiple selection and shows Add as the OK text.
 * The opened grid set and its thumbnails are cached in two fields. They are replaced when a
 * different grid set is searched and disposed with the tab. Licence checks run before a grid set
 * is entered and before grids are taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.Utilities;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels.Bindings;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.IO;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{

    public class OtherGridSetsTabViewModel : SearchGridSetResourcesTabViewModelBase
    {
        /// <summary>
        /// Search covers both grid-set-level and grid-level resources.
        /// </summary>
        protected override IEnumerable<GridSetResourceLevel> ResourceLevelsToInclude
        {
            get
            {
                yield return GridSetResourceLevel.GridSet;
                yield return GridSetResourceLevel.Grid;
            }
        }

        public override string Name
        {
            get { return StringTranslator.T("Choose grid set", "Grid Browser Window"); }
        }

        /// <summary>
        /// These two fields always change together: the thumbnails are built from the cached grid
        /// set view model and are disposed before it.
        /// </summary>
        private GridThumbnails _gridThumbnails;
        private GridSetViewModel _selectedGridSetViewModel;

        private readonly OtherGridSetsAdditionalButtonsViewModel _additionalButtons;
        public override ViewModelBase AdditionalButtons { get { return _additionalButtons; } }

        public OtherGridSetsTabViewModel(BrowserWindowViewModelBase window) : base(window)
        {
            // Results are grouped by GroupName using an ordinal, case-sensitive comparison.
            CreateGroupedItems().SetGroupDescription(x => x.GroupName, StringComparison.Ordinal);

            _additionalButtons = AddDisposable(new OtherGridSetsAdditionalButtonsViewModel(this));
            // Ensures the cached grid set and its thumbnails are released when the tab is
            // disposed.
            AddDisposeAction(DisposeGridSeThumbnails);
        }

        /// <summary>
        /// Multiple selection applies only inside a grid set category: Multiple on Grid4Tablet and
        /// Extended elsewhere. Every other level uses Single.
        /// </summary>
        public override BrowserSelectionMode SelectionMode
        {
            get
            {
                if (CategoryNavigator != null && CategoryNavigator.CurrentCategory is GridSetCategoryResultViewModel)
                {
                    if (PlatformUtility.PlatformType == PlatformType.Grid4Tablet)
                    {
                        return BrowserSelectionMode.Multiple;
                    }
                    else
                    {
                        return BrowserSelectionMode.Extended;
                    }

                }
                return BrowserSelectionMode.Single;
            }
        }

        protected override CategoryResultViewModelBase CreateCategoryResult(GridSetItemViewModel gridSetItemViewModel, UserViewModel user, GridSetFolderCategoryResultViewModel parent, string folderGroupName)
        {
            // The grid set whose name equals the current grid set's display name gets no category,
            // so grids cannot be copied from the set being edited.
            if (gridSetItemViewModel.Name == GridApp.CurrentGridSet.DisplayName)
                return null;//the target grid set is current grid set

            return base.CreateCategoryResult(gridSetItemViewModel, user, parent, folderGroupName);
        }

        /// <summary>
        /// Once a grid set category is current there is no deeper page, which also switches OkText
        /// to Add.
        /// </summary>
        public override bool HasNextPage
        {
            get
            {
                return !(CategoryNavigator != null &&
                         CategoryNavigator.CurrentCategory is GridSetCategoryResultViewModel);
            }
        }

        public override string OkText
        {
            get
            {
                //work out what our current category type is!?
                if (HasNextPage)
                {
                    return base.OkText;
                }

                return StringTranslator.T("Add", "Grid Editor");
            }
        }

        protected override void SearchGridResults(GridSetCategoryResultViewModel gridSetCategory, CancellationToken cancellationToken)
        {
            // The search bar is created lazily on the first search and limited to the current
            // category.
            if (SearchBar == null)
            {
                SearchBar = new SearchBarViewModel(this, true)
                {
                    SearchCurrentCategory = true
                };
            }

            var searchText = SearchBar.SearchText;

            //get grid thumbnails for grid set (if not already)
            if (gridSetCategory.FullName != _selectedGridSetViewModel?.Name)
            {
                // The previous grid set and its thumbnails are disposed before their fields are
                // overwritten, so they are not left open.
                DisposeGridSeThumbnails();

                // The grid set is opened in read mode, since grids are only copied out of it.
                var storageGridSet = GridApp.UserGridSets.OpenGridSet(new GridSetItem(gridSetCategory.FullName), ArchiveMode.Read, true);
                _selectedGridSetViewModel = new GridSetViewModel(storageGridSet, (g, c, p) =>
                {
                    return new GridViewModel(g, c, p, true);
                }, false);
                _gridThumbnails = new GridThumbnails(_selectedGridSetViewModel, CreateGridResult);
            }

            // Thumbnails are filtered by the search text captured above; an empty match sets
            // NoSearchResults instead of adding to the panel.
            var results = _gridThumbnails.GetThumbnails().FilterBySearch(searchText);

            if (results.Any())
                ResultPanel.Add(cancellationToken, results, GridEditor.ViewModels.GridThumbnailViewModel.LoadThumbnail, false, false, () => ResultsLoaded = true);
            else
                NoSearchResults = true;
        } 

        protected GridBrowserCopyGridFromOtherGridSetResult CreateGridResult(GridContainer container)
        {
            // The result's selection state is held in ResultPanel.SelectedResults through the two
            // callbacks below, not in the result itself.
            return new GridBrowserCopyGridFromOtherGridSetResult(container, _selectedGridSetViewModel, GetItemSelectedCallback, SetItemSelectedCallback);
        }

        //set selection - used where a validator or other service needs to flag whether this item should be selected.
        //doesn't update the collection at this stage until results have been enumerated
        private void SetItemSelectedCallback(GridBrowserCopyGridFromOtherGridSetResult result, bool isSelected)
        {
            // Adding or removing happens only when the membership actually changes, so
            // SelectedResults never holds the same result twice.
            if (isSelected && !ResultPanel.SelectedResults.Contains(result))
            {
                ResultPanel.SelectedResults.Add(result);
            }
            else if (!isSelected && ResultPanel.SelectedResults.Contains(result))
            {
                ResultPanel.SelectedResults.Remove(result);
            }
        }

        /// <summary>
        /// A result counts as selected exactly when the panel's selected collection contains it.
        /// </summary>
        private bool GetItemSelectedCallback(GridBrowserCopyGridFromOtherGridSetResult result)
        {
            return ResultPanel.SelectedResults.Contains(result);
        }

        internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            var gridSetCategory = result as GridSetCategoryResultViewModel;

            //check if licenced for copy
            var licenceKey = GridApp.CurrentGridSet.Settings.LicenceKey;
            // The check runs only when a grid set category is chosen. CanImport compares the
            // source licence key with the current one, passed by ref. On refusal the user is told
            // and Cancel is returned without calling the base.
            if (gridSetCategory != null && !CopyGridsFromOtherGridSetAction.CanImport(gridSetCategory.Settings.LicenceKey, ref licenceKey))
            {
                await MessageBoxUtility.ShowAsync(string.Format(StringTranslator.T("You cannot copy grids from {0} because it has a different licence from {1}.", "Grid Editor Prompts"), gridSetCategory.Caption, GridApp.CurrentGridSet.DisplayName), StringTranslator.T("Licence Information", "Grid Editor Prompts"), PlatformMessageBoxButton.OK);
                return BrowserItemChosenResult.Cancel;
            }

            return await base.BrowserItemChosen(result);
        }

        internal override async Task<BrowserItemChosenResult> BrowserItemsChosen(IList<SearchResultViewModelBase> results)
        {
            // Only the first result is examined: its grid set's licence stands for the whole
            // batch, since every selected grid comes from the one opened grid set.
            var firstAsGridBrowserResult = results.Cast<GridBrowserCopyGridFromOtherGridSetResult>().FirstOrDefault();

            if (firstAsGridBrowserResult != null)
            {
                //check if this grid set has a licence too - otherwise warn that the current grid set will then become licenced.
                if (string.IsNullOrEmpty(GridApp.CurrentGridSet.Settings.LicenceKey) && !string.IsNullOrEmpty(firstAsGridBrowserResult.GridSet.StorageGridSet.Settings.LicenceKey))
                {
                    // The prompt appears only when the current grid set is unlicensed and the
                    // source is licensed; the wording is plural for more than one grid, and
                    // answering No cancels the copy.
                    if (await MessageBoxUtility.ShowAsync(string.Format(results.Count > 1 ? StringTranslator.T("Copying these grids from {0} will cause {1} to become a licenced grid set. Are you sure you want to continue?", "Grid Editor Prompts") : StringTranslator.T("Copying this grid from {0} will cause {1} to become a licenced grid set. Are you sure you want to continue?", "Grid Editor Prompts"), firstAsGridBrowserResult.GridSet.DisplayName, GridApp.CurrentGridSet.DisplayName), StringTranslator.T("Licence Information", "Grid Editor Prompts"), PlatformMessageBoxButton.YesNo) == PlatformMessageBoxResult.No)
                    {
                        return BrowserItemChosenResult.Cancel;
                    }
                }
            }

            return await base.BrowserItemsChosen(results);
        }

        /// <summary>
        /// Each field is nulled after disposal, so a second call, for example from the dispose
        /// action after a switch, does nothing.
        /// </summary>
        private void DisposeGridSeThumbnails()
        {
            if (_gridThumbnails != null)
            {
                _gridThumbnails.Dispose();
                _gridThumbnails = null;
            }

            if (_selectedGridSetViewModel != null)
            {
                _selectedGridSetViewModel.Dispose();
                _selectedGridSetViewModel = null;
            }
        }
    }
}
