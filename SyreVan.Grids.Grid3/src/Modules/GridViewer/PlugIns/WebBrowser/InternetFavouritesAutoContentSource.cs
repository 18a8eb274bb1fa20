/*
 * Shows the user's web favourites as auto-content cells. _favourites and _items are parallel
 * lists: item i is the cell for favourite i, and every insert or remove changes both at the same
 * index. Refresh rebuilds them from user settings whenever those settings change. The insert and
 * delete toggle indicators on the grid viewer decide which command a cell produces. The settings
 * event is unhooked in OnDispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.App;
using SyreVan.Grids.Grid3.Framework.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public class InternetFavouritesAutoContentSource : AutoContentSource
  {
    private readonly IGridViewer _gridViewer;
    private WebBrowserFavouriteCollection _favourites;
    private List<CellContentBase> _items;

    public static CellContentBase CreateSampleContent(int index)
    {
      return new InternetFavouriteCellContent(
        new WebBrowserFavourite()
        {
          Caption = string.Format(StringTranslator.T("Web favourite {0}", "Auto Content"), index)
        }, true);
    }

    public override AutoContentInfoDefinitionBase CellInfo => FavouritesAutoContentInfo.Instance;

    public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
    {
      optionalLastPageItem = null;

      if (!IsToggleInsertActive)
      {
        return _items;
      }
      else
      {
        // In insert mode, a blank placeholder without an image is appended. Its favourite is not
        // in _favourites, so GetCommands gives it the index Count, which means adding at the end.
        return _items.Concat(new[] { new InternetFavouriteCellContent(new WebBrowserFavourite() { Caption = " " }, false) });
      }
    }

    private bool IsToggleDeleteActive
    {
      // Without a grid viewer, neither toggle can be active.
      get => _gridViewer != null && (_gridViewer.GetIndicatorStatus(DeleteInternetFavouriteToggleCommandDefinition.Instance) != 0);
    }

    internal static IndicatorStateKey CreateToggleInsertIndicatorStateKey()
    {
      // The key is matched on the command's location parameter, with the default location as its
      // fallback.
      return new CommandDefinitionIndicatorStateKey<AddToAutoContentLocation>(InsertInternetFavouriteToggleCommandDefinition.Instance,
        c => InsertInternetFavouriteToggleCommandDefinition.GetLocation(c.Parameters), default(AddToAutoContentLocation));
    }

    private bool IsToggleInsertActive
    {
      get => _gridViewer != null && (_gridViewer.GetIndicatorStatus(CreateToggleInsertIndicatorStateKey()) != 0);
    }

    public InternetFavouritesAutoContentSource(IGridViewer gridViewer = null)
    {
      _gridViewer = gridViewer;
			GridApp.User.UserSettingsChanged += OnUserSettingsChanged;
      this.Refresh();
    }

    private void OnUserSettingsChanged(object sender, EventArgs args)
    {
      Refresh();
    }

    public override void Refresh()
    {
      _favourites = GridApp.User.Settings.WebBrowserSettings.Favourites;
      _items = _favourites.Select(f => (CellContentBase)new InternetFavouriteCellContent(f, true)).ToList();
      RaiseAutoContentChanged(true, true);
    }

    public override bool ShouldExecuteUserCommands
    {
      get
      {
        // User commands run only when neither toggle is active.
        return !IsToggleInsertActive && !IsToggleDeleteActive;
      }
    }

    public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
    {
      InternetFavouriteCellContent contentBase = cellContent as InternetFavouriteCellContent;
      if (contentBase == null)
      {
        yield break;
      }

      if (IsToggleInsertActive)
      {
        int index = _favourites.IndexOf(contentBase.Favourite);
        // The placeholder cell is not found, so the insert goes after the last favourite.
        if (index == -1)
        {
          index = _favourites.Count;
        }
        Command command = new Command(InsertFavouriteAutoContentCommandDefinition.Instance);
        InsertFavouriteAutoContentCommandDefinition.SetItemIndex(command.Parameters, index);
        yield return command;
      }
      else if (IsToggleDeleteActive)
      {
        Command command = new Command(DeleteFavouriteAutoContentCommandDefinition.Instance);
        // Delete mode is only checked when insert mode is off, so the placeholder never reaches
        // this branch.
        DeleteFavouriteAutoContentCommandDefinition.SetItemIndex(command.Parameters, _favourites.IndexOf(contentBase.Favourite));
        yield return command;
      }
      else
      {
        Command command = new Command(NavigateUrlCommandDefinition.Instance);
        NavigateUrlCommandDefinition.SetUrl(command.Parameters, contentBase.Favourite.Url);
        yield return command;
      }
    }

    internal void RemoveFavouriteAt(int index)
    {
			// The index must be valid in both lists, which stay the same length.
			_favourites.RemoveAt(index);
			_items.RemoveAt(index);
    }

    public InternetFavouriteCellContent AddFavouriteAtPageRelativeIndex(int pageRelativeIndex, WebBrowserFavourite favourite)
    {
      // Needs a grid viewer, because GetPaginator reads its grid. The result is null when the grid
      // has no paginator for this content type.
      var paginator = GetPaginator();

			if (paginator != null)
      {
				var index = paginator.GetAbsoluteItemIndex(pageRelativeIndex);
				var content = InsertFavouriteAt(index, favourite);
				EnsureVisible(favourite);

				return content;
			}

			return null;
    }

    public InternetFavouriteCellContent AddFavouriteAtEnd(WebBrowserFavourite favourite)
    {
      var content = InsertFavouriteAt(_favourites.Count, favourite);
			EnsureVisible(favourite);

			return content;
		}

    internal InternetFavouriteCellContent InsertFavouriteAt(int index, WebBrowserFavourite item)
    {
      var content = new InternetFavouriteCellContent(item, true);
      // An index at or past the end appends; with 3 favourites, an index of 7 adds the item at
      // position 3.
      if (index < _favourites.Count)
      {
				_favourites.Insert(index, item);
				_items.Insert(index, content);
			}
      else
      {
        _favourites.Add(item);
				_items.Add(content);
			}

			return content;
    }

    private void EnsureVisible(WebBrowserFavourite favourite)
    {
			var paginator = GetPaginator();
			if (paginator == null)
			{
				return;
			}

			// First finds the new cell, which was just inserted, so a match exists.
			var item = _items.Cast<InternetFavouriteCellContent>().First(x => x.Favourite == favourite);
			paginator.GoToPageContainingCell(item);
		}

		private AutoContentPaginator GetPaginator()
		{
			return _gridViewer.Grid.AutoContentPaginators.FirstOrDefault(x => x.AutoContentType == this.CellInfo.CellSubType);
		}

		internal void OnFavouritesChanged(GridExplorer.ViewModels.UserViewModel user, bool goToFirstPage)
    {
      foreach (var item in _items)
      {
        (item as InternetFavouriteCellContent).OnFavouritesChanged();
      }

      // Saves the user before raising the change event, so the saved favourites include the icon
      // updates.
      user.Save(false, true);
      RaiseAutoContentChanged(goToFirstPage, true);
    }

    protected override void OnDispose()
    {
			GridApp.User.UserSettingsChanged -= OnUserSettingsChanged;
			base.OnDispose();
    }
  }
}
