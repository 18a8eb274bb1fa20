/*
 * Runs suggestion lookups on background tasks and cancels the previous lookup whenever a new one
 * starts. A lookup whose token was cancelled before it finished skips its callback.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class SearchSuggestionsService
    {
        private CancellationTokenSource _cancellationTokenSource;

        public void UpdateSuggestions(string text, string language, System.Action<IEnumerable<string>> updatePredictionsCallback)
        {
            // Cancel the previous search query for search suggestions.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }

            // Each request gets a fresh source, so cancelling the old one never affects the new
            // lookup.
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;

            Task.Factory.StartNew(() =>
            {
                IEnumerable<string> suggestions = SearchSuggestionsHelper.GetSuggestions(text, language, token);
                if (token.IsCancellationRequested) return;
                // The callback runs on the background task's thread, not on the caller's thread.
                updatePredictionsCallback(suggestions);
            }, token);

        }
    }

}
