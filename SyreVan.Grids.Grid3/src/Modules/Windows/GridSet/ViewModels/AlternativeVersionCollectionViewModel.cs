/*
 * Builds a panel of other versions of a chosen grid set by gathering local sets from the category
 * cache and online bundles from the online grids client on a background task. Double-clicking a
 * listed grid set raises it through AlternativeVersionChosen. The constructor starts the load at
 * once, and a collection-changed handler hooks and unhooks each result's double-click as the load
 * adds it. The cancellation source, panel, event subscription and download queue are registered
 * with AddDisposable, so disposing the view model releases them together.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading;
    using ComponentModel;
    using Framework.ViewModels;
    using Grid3.Framework.Licencing;
    using SyreVan.Collections.Generic;
    using SharedGridSets.ViewModels;
    using Storage.Grid3;
    using Storage.Synchronisation.OnlineGrids;
    using Translation;
    using static Translation.StringTranslator;

    public class AlternativeVersionCollectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with the chosen result when a panel item is double-clicked and that item is a
        /// GridSetResultViewModel.
        /// </summary>
        public event EventHandler<GridSetResultViewModel> AlternativeVersionChosen;

        private bool _hasAlternativeVersions;

        public SearchResultPanelViewModel<GridSetResultViewModel> ResultPanel { get; }

        public string Name => T("Alternative Versions", "Add Grid Set Window");

        public AlternativeVersionCollectionViewModel(LorladexCategoriesCache cache, LanguageViewModel languageViewModel,
            GridSetResultViewModel result)
        {
            // Its token goes both to the online query and to ResultPanel.Add. Registering the
            // source for disposal ties its lifetime to this view model.
            var cancellationTokenSource = AddDisposable(new CancellationTokenSource());

            ResultPanel = AddDisposable(new SearchResultPanelViewModel<GridSetResultViewModel>(
                new BulkChangeObservableCollection<GridSetResultViewModel>()));

            // Subscribed before the background load starts, so every result the load adds gets its
            // double-click handler in OnResultsCollectionChanged. The remove delegate lets
            // disposal detach it.
            AddDisposableEventHandler<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(
                h => ResultPanel.Results.CollectionChanged += h,
                h => ResultPanel.Results.CollectionChanged -= h,
                OnResultsCollectionChanged);

            // The lookup runs off the calling thread, so the constructor returns before any
            // results exist. Any exception is logged rather than propagated, and IsLoading is
            // reset in finally whether or not the lookup succeeds.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    ResultPanel.IsLoading = true;

                    var language = languageViewModel.SelectedLanguage;
                    // Only set when the source result is a SharedGridSetResultViewModel with a
                    // bundle; for any other result it is null.
                    var gridBundleId = (result as SharedGridSetResultViewModel)?.GridBundle?.Id;
                    var localAlternatives = cache
                        .GetLocalGridSetsWithCategories(AddDisposable(new LorladexCategoryViewModel(languageViewModel.Locale)), null, result.AlternativeVersionGroup, result.Caption);

                    // Blocks on the online query with .Result. It then drops the source bundle
                    // itself, any bundle named like the source caption, and any bundle whose name
                    // matches a local alternative's caption. A set present both locally and online
                    // therefore appears once, as the local copy.
                    var onlineAlternatives = cache.OnlineGridsClient.GetGridBundlesAsync(null, null, language, language.Substring(0, 3), null,
                        null, result.AlternativeVersionGroup, cancellationTokenSource.Token)
                        .Result
                        .Where(g => g.Id != gridBundleId &&
                                g.DisplayName != result.Caption &&
                                !localAlternatives.Any(l => l.Caption == g.DisplayName))
                        .WithPurchaseInformation(cache)
                        .Select(g => new SharedGridSetResultViewModel(g.Item1, cache.OnlineGridsClient, g.Item2))
                        .ToList();

                    if (onlineAlternatives.Any())
                    {
                        // Only created when there are online results; it is handed the online
                        // results and the client, and is registered for disposal.
                        AddDisposable(new OnlineGridsImageDownloadQueue(cache.OnlineGridsClient, onlineAlternatives));
                    }

                    // Local alternatives come first, followed by online ones. OfType presents the
                    // SharedGridSetResultViewModel list as the panel's element type.
                    var alternatives = localAlternatives.Concat(onlineAlternatives.OfType<GridSetResultViewModel>());
                    ResultPanel.Add(cancellationTokenSource.Token, alternatives);

                    HasAlternativeVersions = alternatives.Any();
                }
                catch (Exception ex)
                {
                    Logger.Instance.ErrorFormat("Failed to get alternative versions for {0} - {1}",
                        result.AlternativeVersionGroup, ex);
                }
                finally
                {
                    ResultPanel.IsLoading = false;
                }
            });
        }

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool HasAlternativeVersions
        {
            get => _hasAlternativeVersions;
            set
            {
                _hasAlternativeVersions = value;
                NotifyOfPropertyChange("HasAlternativeVersions");
            }
        }

        /// <summary>
        /// Keeps each result's ItemDoubleClicked subscription in step with panel membership: added
        /// items are hooked, removed items are unhooked, and a replace does both. Items are cast to
        /// SearchResultViewModelBase, so the collection must hold only that type.
        /// </summary>
        private void OnResultsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                for (var i = 0; i < e.NewItems.Count; i++)
                {
                    ((SearchResultViewModelBase)e.NewItems[i]).ItemDoubleClicked += OnItemDoubleClicked;
                }
            }

            if (e.OldItems != null)
            {
                for (var i = 0; i < e.OldItems.Count; i++)
                {
                    ((SearchResultViewModelBase)e.OldItems[i]).ItemDoubleClicked -= OnItemDoubleClicked;
                }
            }
        }

        private void OnItemDoubleClicked(object sender, ValueEventArgs<SearchResultViewModelBase> e)
        {
            // Results that are not a GridSetResultViewModel are ignored.
            var gridSet = e.Value as GridSetResultViewModel;

            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null dereference.
            var onAlternativeVersionChosen = AlternativeVersionChosen;
            if (onAlternativeVersionChosen != null && gridSet != null)
            {
                onAlternativeVersionChosen(this, gridSet);
            }
        }
    }
}
