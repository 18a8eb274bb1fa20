/*
 * Holds a tab's search results and the user's selection among them. A caller starts a search with
 * CreateSearchToken, which cancels the previous search's token, optionally clears both lists and
 * marks the panel as loading. The caller then passes that token to Add, which splits the results
 * into batches and queues each batch onto the UI thread. Batches from a cancelled search are
 * dropped, and only a search that runs to its end turns IsLoading off and calls onComplete.
 */
using System.Collections.ObjectModel;
using System.Threading;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    /// <summary>
    /// The results of a browser tab's search: a search starts with a token (which cancels the search before it), adds its
    /// results in batches on the user-interface thread, and the user selects among them.
    /// </summary>
    public class SearchResultPanelViewModel<T> : ViewModelBase
    {
        /// <summary>
        /// Never below 1: the constructor raises a zero or negative size to 1, so a batch size of 0
        /// gives one-item batches.
        /// </summary>
        private readonly int _batchSize;
        /// <summary>
        /// Source of the current search's token; each CreateSearchToken call replaces it.
        /// </summary>
        private CancellationTokenSource _search;
        private bool _isLoading;
        private bool _hasSearched;

        public SearchResultPanelViewModel(BulkChangeObservableCollection<T> results, int batchSize = 20)
        {
            Results = results;
            _batchSize = Math.Max(1, batchSize);
        }

        public BulkChangeObservableCollection<T> Results { get; }

        public ObservableCollection<T> SelectedResults { get; } = new ObservableCollection<T>();

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(nameof(IsLoading));
            }
        }

        public bool HasSearched
        {
            get => _hasSearched;
            private set
            {
                _hasSearched = value;
                NotifyOfPropertyChange(nameof(HasSearched));
            }
        }

        public CancellationToken CreateSearchToken(bool clear = true)
        {
            // Cancelling first stops any Add still running for the previous search from adding
            // more of its batches.
            _search?.Cancel();
            _search = new CancellationTokenSource();
            if (clear)
            {
                Clear();
            }
            // HasSearched only ever becomes true; nothing here sets it back to false.
            HasSearched = true;
            IsLoading = true;
            return _search.Token;
        }

        public void Add<TModel>(CancellationToken cancellationToken, IEnumerable<TModel> models, Func<TModel, T> create, bool hideIfEmpty = true, bool showTransition = true, Action onComplete = null)
        {
            Add(cancellationToken, (models ?? Enumerable.Empty<TModel>()).Select(create), hideIfEmpty, showTransition, onComplete);
        }

        public void Add(CancellationToken cancellationToken, IEnumerable<T> results, bool hideIfEmpty = true, bool showTransition = true, Action onComplete = null)
        {
            var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
            foreach (var batch in results.Chunk(_batchSize))
            {
                // A cancelled search returns here and leaves IsLoading as it is, because the
                // search that cancelled it has already set IsLoading to true.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                dispatcher.InvokeOnUIThread(() =>
                {
                    // Checked again inside the queued action, so a batch that runs after its
                    // search was cancelled adds nothing.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        Results.AddRange(batch);
                    }
                });
            }
            if (!cancellationToken.IsCancellationRequested)
            {
                dispatcher.InvokeOnUIThread(() => IsLoading = false);
                // onComplete runs on the thread that called Add, after the IsLoading change has
                // been queued.
                onComplete?.Invoke();
            }
        }

        public void Clear()
        {
            SelectedResults.Clear();
            Results.Clear();
        }

        protected override void OnDispose()
        {
            // Cancelling on dispose makes any Add still in progress drop its remaining batches.
            _search?.Cancel();
        }
    }
}
