/*
 * Caches, for one locale, the online category list and the home-screen grid bundles fetched
 * through an online grids client, and builds search results for locally installed grid sets. Each
 * online fetch runs once on a background task whose result is memoized in a field and read
 * synchronously by blocking on it. When offline the task yields an empty list, and
 * UpdateConnection discards empty memoized results once connectivity returns, so the next read
 * fetches again. Category ranking uses a slug list built from online categories, with local
 * categories inserted after related slugs. On iPad, bundles are paired with purchase information
 * cached in GridSetProducts under a lock.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Synchronisation;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Net;
using SyreVan.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
	public class LorladexCategoriesCache : DisposableBase
	{
		/// <summary>
		/// Read from the global connectivity monitor on every access, so each fetch checks the
		/// current state.
		/// </summary>
		private static bool IsConnected => ServiceContainer.GlobalInstance.GetService<IConnectivityMonitor>().Connected;

		public OnlineGridsClient OnlineGridsClient { get; }
		public Dictionary<string, ProductPurchase?> GridSetProducts { get; }

		private readonly Locale _locale;
		public string LocaleName => _locale.Name;

		private readonly CancellationTokenSource _cancellationTokenSource;

		/// <summary>
		/// The first access starts the background fetch; every access blocks the caller until that
		/// task completes.
		/// </summary>
		public IEnumerable<OnlineGridsGridBundleCategory> FilteredOnlineGridsCategories => GetFilteredOnlineGridsCategories().Result;

		public IEnumerable<SharedGridSetResultViewModel> OnlineGridSets => GetOnlineGridSets().Result;

		private Task<List<OnlineGridsGridBundleCategory>>? _filteredOnlineGridsCategoriesTask;

		private Task<List<SharedGridSetResultViewModel>>? _getOnlineGridSetsTask;

		/// <summary>
		/// Null means not yet built, or reset by UpdateConnection so GetSortOrder rebuilds it.
		/// </summary>
		private List<string>? _sortOrder;

		public LorladexCategoriesCache(Locale locale)
		{
			this._locale = locale;
			this._cancellationTokenSource = this.AddDisposable(new CancellationTokenSource());
			OnlineGridsClient = OnlineGridsService.CreateClient(GridApp.User);
			GridSetProducts = new Dictionary<string, ProductPurchase?>();
		}

		public void UpdateConnection()
		{
			var connected = IsConnected;
			// Only a task that already ran and produced nothing is dropped, and only while
			// connected. Reading FilteredOnlineGridsCategories here waits for that task. The sort
			// order is reset too because it is derived from these categories.
			if (this._filteredOnlineGridsCategoriesTask is not null && !FilteredOnlineGridsCategories.Any() && connected)
			{
				this._filteredOnlineGridsCategoriesTask = null;
				this._sortOrder = null;
			}

			if (this._getOnlineGridSetsTask is not null && !this.OnlineGridSets.Any() && connected)
			{
				this._getOnlineGridSetsTask = null;
			}
		}

		private Task<List<OnlineGridsGridBundleCategory>> GetFilteredOnlineGridsCategories()
		{
			// ??= keeps the first task, so later calls share it. Categories with a null or empty
			// slug are removed and the rest are ordered by slug length, shortest first.
			return this._filteredOnlineGridsCategoriesTask ??= Task.Run(() =>
				(IsConnected ? OnlineGridsCategoryCache.GetCategories(this.OnlineGridsClient, this.LocaleName, this._cancellationTokenSource.Token) : new List<OnlineGridsGridBundleCategory>())
				.Where(c => !string.IsNullOrEmpty(c.Slug))
				.OrderBy(c => c.Slug.Length).ToList()
			);
		}

		private Task<List<SharedGridSetResultViewModel>> GetOnlineGridSets()
		{
			return this._getOnlineGridSetsTask ??= Task.Run(() =>
			{
				try
				{
					if (!IsConnected)
					{
						return new List<SharedGridSetResultViewModel>();
					}

					// Runs on the worker thread and blocks on the request. The slug is "ipad" on
					// iPad and "grid3" elsewhere. Each view model, and the image download queue
					// below, is registered for disposal together with the cache.
					var resultViewModels = this.OnlineGridsClient.GetGridBundlesAsync(GetDefaultCategorySlug(CategoryType.Lorladex)!, string.Empty, LocaleName, LocaleName, null, "HomeScreen", null, this._cancellationTokenSource.Token).Result
						.WithPurchaseInformation(this)
						.Select(g => this.AddDisposable(new SharedGridSetResultViewModel(g.Item1, this.OnlineGridsClient, g.Item2, false)))
						.ToList();

					this.AddDisposable(new OnlineGridsImageDownloadQueue(this.OnlineGridsClient, resultViewModels));
					return resultViewModels;
				}
				catch (Exception ex)
				{
					// Any exception is logged and turned into an empty list. UpdateConnection
					// treats that list as retriable once connected.
					Logger.Instance.Error($"LorladexCategoriesCache failed to get online grid sets - {ex}");
					return new List<SharedGridSetResultViewModel>();
				}
			});
		}

		/// <summary>
		/// Only Lorladex has a default slug; any other type gives null.
		/// </summary>
		internal static string? GetDefaultCategorySlug(CategoryType categoryType) => categoryType switch
		{
			CategoryType.Lorladex => PlatformUtility.PlatformType == PlatformType.iPad ? "ipad" : "grid3",
			_ => null,
		};

		/// <summary>
		/// Each optional filter applies only when it is non-empty. resultToExclude is compared with
		/// the grid set name without its extension. A grid set produces a result only if its
		/// archive entry exists in the locale's redirected folder.
		/// </summary>
		public List<GridSetTemplatesSearchResultViewModel> GetLocalGridSetsWithCategories(LorladexCategoryViewModel root, string? categorySlug = null, string? alternativeVersionGroup = null, string? resultToExclude = null)
		{
			var gridSetCategories = GridSetCategories.GetGridSetCategories(this.LocaleName);
			var allCategories = root.GetAllCategoriesRecursive(this).ToList();
			// Maps each local grid set name to the category view models whose FullName appears in
			// its Categories. The same name in two categories would make ToDictionary throw.
			var localGridSetToCategoryAssociations = gridSetCategories
				.SelectMany(c => c.GetAllNewUserGridSets())
				.ToDictionary(
					g => g.Name,
					g => allCategories.Where(c => g.Categories.Contains(c.FullName))
				);
			var gridSetResults = new List<GridSetTemplatesSearchResultViewModel>();
			foreach (var category in gridSetCategories)
			{
				var archiveFolder = this._locale.GetRedirectedFolder(Path.Combine("gridsets", category.FolderName));

				foreach (var localGridSet in category.GetAllNewUserGridSets())
				{
					if (!string.IsNullOrEmpty(categorySlug))
					{
						if (!localGridSet.Categories.Any(slug => slug == categorySlug))
						{
							continue;
						}
					}
					if (!string.IsNullOrEmpty(alternativeVersionGroup))
					{
						if (localGridSet.AlternativeVersionGroup != alternativeVersionGroup)
						{
							continue;
						}
					}
					if (!string.IsNullOrEmpty(resultToExclude))
					{
						if (Path.GetFileNameWithoutExtension(localGridSet.Name) == resultToExclude)
						{
							continue;
						}
					}

					// A null folder yields no results for that whole category.
					if (archiveFolder?.GetEntry(localGridSet.Name) is { } archiveEntry)
					{
						var gridSetResultViewModel = new GridSetTemplatesSearchResultViewModel(archiveEntry, this._locale.Name, this.AddDisposable(new GridSetItemViewModel(SyreVan.Grids.Storage.Grid3.GridSet.OpenArchive(archiveEntry), false)), alternativeVersionGroup: localGridSet?.AlternativeVersionGroup);
						// Associated categories are attached when the opened model's name matches
						// a key. Every result also gets the Lorladex author category.
						if (localGridSetToCategoryAssociations.ContainsKey(gridSetResultViewModel.GridSetItemViewModel.Model.Name))
						{
							gridSetResultViewModel.Categories.AddRange(localGridSetToCategoryAssociations[gridSetResultViewModel.GridSetItemViewModel.Model.Name], false);
						}
						gridSetResultViewModel.Categories.Add(AuthorCategoryResultViewModel.Lorladex);
						gridSetResults.Add(gridSetResultViewModel);
					}
				}
			}
			return gridSetResults;
		}

		public int GetSortOrder(LorladexCategoryViewModel category)
		{
			if (this._sortOrder is null)
			{
				this.UpdateSortOrder();
			}
			// A slug that is not in the list gives -1.
			return this._sortOrder!.IndexOf(category.Category.Slug!);
		}

		private void UpdateSortOrder()
		{
			// "searches" always ranks first, followed by the online category slugs ordered by
			// AddGridSetOrder.
			this._sortOrder = new[] { "searches" }.Concat(this.FilteredOnlineGridsCategories.OrderBy(c => c.AddGridSetOrder).Select(c => c.Slug)).ToList();

			// Local categories not already listed are inserted, in AddGridSetOrder, right after
			// the first slug that IsSubCategory relates to them. With no match, insertAfter is
			// null, IndexOf gives -1 and the slug goes to index 0, ahead of "searches".
			foreach (var category in GridSetCategories.GetGridSetCategories(this.LocaleName).SelectAllChildren().Where(c => !this._sortOrder.Contains(c.Slug)).OrderBy(c => c.AddGridSetOrder))
			{
				var insertAfter = this._sortOrder.FirstOrDefault(s => LorladexCategoryViewModel.IsSubCategory(s, category.Slug));
				this._sortOrder.Insert(this._sortOrder.IndexOf(insertAfter) + 1, category.Slug);
			}
		}
	}

	internal static class LorladexCategoriesExtensions
	{
		/// <summary>
		/// Yields the given level first, then each item's descendants. For A(A1(A1a)), B(B1) the
		/// order is A, B, A1, A1a, B1.
		/// </summary>
		public static IEnumerable<OnlineGridsGridBundleCategory> SelectAllChildren(this IEnumerable<OnlineGridsGridBundleCategory> categories) => categories.Concat(categories.SelectMany(c => SelectAllChildren(c.Children)));

		public static Tuple<OnlineGridsGridBundle, ProductPurchase?>[] WithPurchaseInformation(this IEnumerable<OnlineGridsGridBundle> gridSets, LorladexCategoriesCache cache)
		{
			if (PlatformUtility.PlatformType == PlatformType.iPad)
			{
				// A bundle counts as private if it carries licences or is in the Private known
				// category.
				var privateGridSets = gridSets.Where(g => g.Licences.Count != 0 || g.Categories.Any(c => c.KnownCategory == OnlineGridsKnownCategory.Private));
				var productLicenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
				string[] cachedGridSetLicences;
				// The keys are copied under the lock so the licence manager call runs without
				// holding it.
				lock (cache.GridSetProducts) { cachedGridSetLicences = cache.GridSetProducts.Keys.ToArray(); }
				// Only distinct licences from single-licence bundles that are not yet cached are
				// looked up.
				var licenceKeyPrefixes = productLicenceManager.GetLicenceKeyPrefixes(privateGridSets.Where(g => g.Licences.Count == 1).SelectMany(g => g.Licences).Distinct().Except(cachedGridSetLicences).ToArray());
				lock (cache.GridSetProducts)
				{
					if (licenceKeyPrefixes is not null)
					{
						foreach (var prefix in licenceKeyPrefixes)
						{
							// The first purchase is stored. An invalid licence without purchases
							// gets a placeholder holding only its key. Otherwise null is stored so
							// the licence counts as known.
							if (prefix.Value.Length != 0)
							{
								cache.GridSetProducts[prefix.Key] = prefix.Value[0];
							}
							else if (productLicenceManager.GetLicence(prefix.Key).LicenceState == LicenceStates.Invalid)
							{
								cache.GridSetProducts[prefix.Key] = new ProductPurchase(prefix.Key, null, null, null);
							}
							else
							{
								cache.GridSetProducts[prefix.Key] = null;
							}
						}
					}

					// Licensed bundles whose licence has no cache entry are left out of the
					// result.
					var unknownLicenceGridsets = privateGridSets.Where(g => g.Licences.Count > 0 && !cache.GridSetProducts.ContainsKey(g.Licences.Single()));
					// ToArray forces evaluation while the lock is still held, so the dictionary
					// reads stay consistent.
					return gridSets
						.Where(g => !unknownLicenceGridsets.Contains(g))
						.Select(g => new Tuple<OnlineGridsGridBundle, ProductPurchase?>(g, g.Licences.Count == 0 ? null : cache.GridSetProducts[g.Licences.Single()]))
						.ToArray();
				}
			}
			else
			{
				return gridSets.Select(g => new Tuple<OnlineGridsGridBundle, ProductPurchase?>(g, null)).ToArray();
			}
		}
	}
}
