/*
 * Lists the JavaScript commands of one CommandType from the accessible-apps command resources in a
 * searchable tab, grouped by category name. Each search runs on the thread pool. The first run
 * builds a category navigator whose root is made from the grid sets, and later category changes
 * start a new search. With no search text, the commands of the grid set that matches the current
 * category are shown; with search text, commands from all grid sets whose description contains it
 * are shown. Failures are logged, and the loading state and back command are reset either way.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
	public class SelectJavaScriptCommandTabViewModel : BrowserTabViewModelBase
	{
		private CommandType _commandType;
		private string _name;

		public SelectJavaScriptCommandTabViewModel(BrowserWindowViewModelBase window, string name, CommandType type)
			: base(window)
		{
			this._name = name;
			this._commandType = type;
			SearchBar = AddDisposable(new SearchBarViewModel(this, true));
			// Results are grouped by CategoryName, which the search sets to the section name or to
			// "grid set - section".
			CreateGroupedItems().SetGroupDescription<IHasCategoryName>(x => x.CategoryName);
			Search(true);
		}

		public override bool CanScroll
		{
			get
			{
				return false;
			}
		}

		public override string Name
		{
			get
			{
				return _name;
			}
		}

		[DependsOn("CategoryNavigator", "Name")]
		public override string CategoryName
		{
			get
			{
				// At the root, or before the navigator exists, the tab's own name is shown instead
				// of a category.
				return CategoryNavigator != null && !CategoryNavigator.IsRoot ? CategoryNavigator.CurrentCategory.DisplayName : Name;
			}
		}

		protected override void Search(CancellationToken cancellationToken)
		{
			// Search work runs off the calling thread; the same token is passed to Task.Run and to
			// each ResultPanel.Add call.
			Task.Run(() => SearchInternal(cancellationToken), cancellationToken);
		}

		private void SearchInternal(CancellationToken cancellationToken)
		{
			try
			{
				// The loading indicator shows only on the first search, while the navigator is
				// still being built.
				ResultPanel.IsLoading = CategoryNavigator == null;

				var gridSets = ServiceContainer.GlobalInstance.GetService<IAccessibleAppsService>().GetCommandResources().OrderBy(gs => gs.GridSetName);

				string searchText = SearchBar.SearchText;

				// Built once: the root category is made from the sorted grid sets, saved history
				// is restored, and category changes re-run the search.
				if (CategoryNavigator == null)
				{
					var rootCategory = AddDisposable(CommandCategoryResultViewModel.CreateJavaScriptRoot(gridSets));
					rootCategory.SetCaption(StringTranslator.T("Choose website", "Web Browser Accessible Websites"));
					CategoryNavigator = AddDisposable(new CategoryNavigationViewModel(rootCategory));
					CategoryNavigationHistory.LoadCategoryHistory(this);
					AddDisposableEventHandler(h => CategoryNavigator.CurrentCategoryChanged += h, h => CategoryNavigator.CurrentCategoryChanged -= h, OnCurrentCategoryChanged);
				}

				if (CategoryNavigator.CurrentCategory != null)
				{
					List<JavaScriptCommandDefinitionThumbnailViewModel> results = new List<JavaScriptCommandDefinitionThumbnailViewModel>();

					if (String.IsNullOrEmpty(searchText))
					{
						// A grid set is chosen by matching its name to the current category's
						// display name; when none matches, the category's own model is added
						// instead.
						var selectedGridSet = gridSets.FirstOrDefault(gs => gs.GridSetName == CategoryNavigator.CurrentCategory.DisplayName);
						if (selectedGridSet != null)
						{
							foreach (var section in selectedGridSet.GetCommandCategoriesByType(_commandType))
							{
								results.AddRange(section.CommandList.Select(x => new JavaScriptCommandDefinitionThumbnailViewModel(x.Description, x.Symbol, x, selectedGridSet.BackgroundColor, section.Name)));
							}
						}
						else
						{
							ResultPanel.Add(cancellationToken, CategoryNavigator.CurrentCategory.Model, true, false, null);
						}
					}
					else
					{
						foreach (var gridSet in gridSets)
						{
							foreach (var section in gridSet.GetCommandCategoriesByType(_commandType))
							{
								// Matching ignores case in the current culture, and search results
								// carry the grid set name in their category so sections with the
								// same name from different grid sets stay apart.
								results.AddRange(section.CommandList.Where(x => x.Description.Contains(searchText, StringComparison.CurrentCultureIgnoreCase)).Select(x => new JavaScriptCommandDefinitionThumbnailViewModel(x.Description, x.Symbol, x, gridSet.BackgroundColor, gridSet.GridSetName + " - " + section.Name)));
							}
						}
					}

					ResultPanel.Add(cancellationToken, results, true, false, null);

				}
			}
			catch (Exception ex)
			{
				Logger.Instance.ErrorFormat("Failed to get JavaScript browser commands - {0}", ex);
			}
			finally
			{
				// Runs even after an exception, so the panel does not stay in the loading state.
				ResultPanel.IsLoading = false;

				UpdateBackCommandIsEnabled();
			}
		}

		private void OnCurrentCategoryChanged(object sender, EventArgs e)
		{
			Search(true);
		}
	}
}
