/*
 * Tab for picking a local grid set and listing grid-set-level resources only. Each grid set found
 * is matched by file name, without extension, to a result already in the parent tab. That lets the
 * existing result and its AlreadyShared state be reused; unmatched grid sets get a new result from
 * the subclass. Choosing a matching result asks for confirmation before updating a grid set that
 * was already shared, then passes it to OnValidItemSelected. Any other result is left to the base
 * handling.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Translation;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.ViewModels;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
	public abstract class SelectOnlineGridSetTabViewModelBase<T>
			: SearchGridSetResourcesTabViewModelBase
			where T : OnlineGridSetResultViewModelBase
	{
		/// <summary>
		/// A lazy query over the parent's items, run again on every lookup, so it also sees items
		/// added after construction.
		/// </summary>
		private readonly IEnumerable<T> _sharedGridSets;
		protected readonly OnlineGridSetsTabViewModelBase _parent;
		// The base's search (begun in its constructor, on another thread) waits until the grid sets already shared are known.
		private readonly System.Threading.ManualResetEventSlim _constructed = new System.Threading.ManualResetEventSlim(false);

		protected SelectOnlineGridSetTabViewModelBase(BrowserWindowViewModelBase window, OnlineGridSetsTabViewModelBase parent)
			: base(window)
		{
			_parent = parent;
			_sharedGridSets = parent.Items.OfType<T>();
			_constructed.Set();
		}

		protected override IEnumerable<GridSetResourceLevel> ResourceLevelsToInclude
		{
			get
			{
				yield return GridSetResourceLevel.GridSet;
			}
		}

		public override bool HasNextPage => true;

		protected override CategoryResultViewModelBase CreateCategoryResult(GridSetItemViewModel gridSetItemViewModel, UserViewModel user, GridSetFolderCategoryResultViewModel parent, string folderGroupName)
		{
			// Without this wait, the lookup below could read _sharedGridSets while it is still
			// null.
			_constructed.Wait();
			// The match is exact and case-sensitive. For example, "Home.gridset" matches a result
			// captioned "Home" but not one captioned "home".
			var res = _sharedGridSets.FirstOrDefault(x => x.Caption == Path.GetFileNameWithoutExtension(gridSetItemViewModel.Name)) ?? CreateNewResultInstance(gridSetItemViewModel);

			return new OnlineGridSetCategoryResultViewModel(res, parent);
		}

		internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
		{
			var searchResult = result as OnlineGridSetCategoryResultViewModel;

			if (searchResult != null && searchResult.Result is T)
			{
				if (searchResult.Result.AlreadyShared)
				{
					var res = await MessageBoxUtility.ShowAsync(T("You have already uploaded a grid set with this name. Do you want to update that grid set?"), T("Update Grid Set"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No);
					if (res != PlatformMessageBoxResult.Yes)
					{
						return BrowserItemChosenResult.Cancel;
					}
				}

				OnValidItemSelected(searchResult.Result as T);
				// Returns Cancel even on success, because OnValidItemSelected handles the
				// selection instead of the base browser flow.
				return BrowserItemChosenResult.Cancel;
			}

			return await base.BrowserItemChosen(result);
		}

		public override string Name => T("Select grid set");

		public abstract T CreateNewResultInstance(GridSetItemViewModel gridSetItemViewModel);

		public abstract void OnValidItemSelected(T item);
	}
}
