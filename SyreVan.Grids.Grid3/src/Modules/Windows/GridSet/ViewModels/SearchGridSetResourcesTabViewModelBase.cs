/*
 * Base for tabs that browse grid set resources through a category tree and show the current
 * category's items in a result panel. The constructor and every category change call Search(true).
 * The Search override builds the category navigator on its first run and subscribes to its
 * changes, so later navigation reruns the search. Each search then works on a background task.
 * Grid set categories go to SearchGridResults when the Grid level is included. Other categories
 * are loaded and their items listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
  public abstract class SearchGridSetResourcesTabViewModelBase : AddGridSetTabViewModelBase
  {
    protected SearchGridSetResourcesTabViewModelBase(BrowserWindowViewModelBase window)
      : base(window)
    {
      Search(true);
    }

    protected virtual CategoryResultViewModelBase GetRootCategory()
    {
      // User is checked before GridSet, so a subclass that includes both gets the user collection
      // as its root.
      if (ResourceLevelsToInclude.Contains(GridSetResourceLevel.User))
      {
        return AddDisposable(new UserCollectionCategoryResultViewModel(CreateCategoryResult));
      }
      else if (ResourceLevelsToInclude.Contains(GridSetResourceLevel.GridSet))
      {
        return AddDisposable(new UserCategoryResultViewModel(GridApp.UserGridSets, GridApp.User, null, CreateCategoryResult));
      }
      else
      {
        // A subclass that includes neither level fails the first search.
        throw new ArgumentException("ResourceLevelsToInclude must include either User or GridSet");
      }
    }
    protected abstract IEnumerable<GridSetResourceLevel> ResourceLevelsToInclude { get; }

    private void OnCurrentCategoryChanged(object sender, EventArgs e)
    {
      Search(true);
    }

    protected virtual CategoryResultViewModelBase CreateCategoryResult(GridSetItemViewModel gridSetItemViewModel, UserViewModel user, GridSetFolderCategoryResultViewModel parent, string folderGroupName)
    {
      return new GridSetCategoryResultViewModel(gridSetItemViewModel, user, parent, folderGroupName);
    }

    protected virtual void SearchGridResults(GridSetCategoryResultViewModel gridSetCategory, CancellationToken cancellationToken)
    {
      // Subclasses whose ResourceLevelsToInclude contains Grid must override this, or opening a
      // grid set category throws on the background task.
      throw new NotSupportedException();
    }

    private bool resultsLoaded;
    public bool ResultsLoaded
    {
      get { return resultsLoaded; }
      protected set
      {
        resultsLoaded = value;
        NotifyOfPropertyChange("ResultsLoaded");
      }
    }
    protected override void Search(CancellationToken cancellationToken)
    {
      // Switch off search when we go into a folder.
      if (CategoryNavigator != null)
      {
        // The search bar is cleared unless the current category is a grid set, since only grid
        // sets are searched here.
        if (!(CategoryNavigator.CurrentCategory is GridSetCategoryResultViewModel))
        {
          SearchBar = null;
        }
      }

      ResultPanel.IsLoading = true;
      if (CategoryNavigator == null)
      {
        // The navigator is built only while it is null, so history is loaded and the change
        // handler attached just once.
        CategoryNavigator = AddDisposable(new CategoryNavigationViewModel(GetRootCategory()));
        CategoryNavigationHistory.LoadCategoryHistory(this);
        AddDisposableEventHandler(h => CategoryNavigator.CurrentCategoryChanged += h,
                                  h => CategoryNavigator.CurrentCategoryChanged -= h,
                                  OnCurrentCategoryChanged);
        UpdateBackCommandIsEnabled();
      }

      // The token is also passed to Task.Run, so a search cancelled before the task starts never
      // runs.
      Task.Run(() =>
               {
                 NotifyOfPropertyChange("SelectionMode");
                 
                 var gridSetCategory = CategoryNavigator.CurrentCategory as GridSetCategoryResultViewModel;

                 if (gridSetCategory != null && ResourceLevelsToInclude.Contains(GridSetResourceLevel.Grid))
                 {
                   SearchGridResults(gridSetCategory, cancellationToken);
                 }
                 else
                 {
                   (CategoryNavigator.CurrentCategory as UserCategoryResultViewModel)?.EnsureLoaded();
                   // An empty category sets NoSearchResults and adds nothing to the panel.
                   if (CategoryNavigator.CurrentCategory.Model.Count == 0)
                   {
                     NoSearchResults = true;
                     return;
                   }

                   ResultPanel.Add(cancellationToken, CategoryNavigator.CurrentCategory.Model, false, false);
                 }
               }, cancellationToken);
    }
  }
}
