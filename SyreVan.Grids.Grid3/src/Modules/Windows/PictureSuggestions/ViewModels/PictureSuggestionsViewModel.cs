/*
 * Supplies a capped list of picture suggestions for a grid editor and lets the user set, browse
 * for, edit or remove the chosen picture. UpdateGallery records the search text and extra pictures
 * and reruns Search only when something visible would change. Search runs on a background task. It
 * keeps library symbols from the extra pictures, captions them through the picture search service,
 * appends text-search matches, drops duplicates by symbol content and cuts the list to
 * _maxPictures. Back on the UI thread, the items are replaced only when the set of results
 * differs. SuggestionsChanged is then raised, and the item matching the current picture is
 * selected. Pictures chosen through the browser or editor go through the supplied set command,
 * followed by a fresh search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Controls;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using SyreVan.Services;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Threading;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.PictureSuggestions.ViewModels
{
    public class PictureSuggestionsViewModel : BrowserTabViewModelBase
    {
        private readonly TextAndSymbolComparer _textAndSymbolComparer;
        private readonly GridEditingContext _editingContext;
        private readonly Locale _locale;
        private readonly int _maxPictures;
        private readonly double _size;
        private readonly bool _searchGridPictures;
        private readonly ClosableViewModelBase _popUpWindowOwner;
        private readonly Func<ISymbol> _getCurrentPicture;
        private readonly Func<Color> _getCurrentSymbolColor;
        private string _searchText;

        private readonly ICommand _removePictureCommand;
        private readonly ICommand _setPictureCommand;
        private ICommand _openPictureBrowserCommand;
        private ICommand _openPictureEditorCommand;

        public event EventHandler SuggestionsChanged;

        public override string Name => null;

        public string RemovePictureLabel => "Remove Picture".T("Grid Editor Buttons");
        public ICommand RemovePictureCommand => _removePictureCommand;
        public ICommand SetPictureCommand => _setPictureCommand;

        public string OpenPictureBrowserLabel => "Find Picture".T("Grid Editor Buttons");

        /// <summary>
        /// The command is created on first access and cached. A null symbol from the browser is
        /// ignored by SetPicture.
        /// </summary>
        public ICommand OpenPictureBrowserCommand => _openPictureBrowserCommand ?? (_openPictureBrowserCommand = new DelegateCommand(async () =>
                                                             {
                                                                 ISymbol symbol = await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowPictureBrowser(_editingContext, null, _locale, _searchText, true, _searchGridPictures, false, _popUpWindowOwner);
                                                                 SetPicture(symbol);
                                                             }));

        public ICommand OpenPictureEditorCommand => _openPictureEditorCommand ?? (_openPictureEditorCommand = new DelegateCommand(() =>
                                                                {
                                                                    // The editor opens on whatever the picture and
                                                                    // colour callbacks return at the time it is invoked.
                                                                    ISymbol symbol = ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowPictureEditor(_editingContext, null, _getCurrentPicture.Invoke(), _getCurrentSymbolColor.Invoke(), _locale, _searchGridPictures, _popUpWindowOwner);
                                                                    SetPicture(symbol);
                                                                }));

        /// <summary>
        /// After a non-null picture is applied, suggestions are refreshed so the selection can
        /// follow the new picture.
        /// </summary>
        private void SetPicture(ISymbol picture)
        {
            if (picture != null)
            {
                SetPictureCommand.Execute(picture);
                Search(false);
            }
        }

        public PictureSuggestionsViewModel(GridEditingContext editingContext, bool searchGridPictures,
            ICommand setPictureCommand, ICommand removePictureCommand, Func<ISymbol> getCurrentPicture, Func<Color> getCurrentSymbolColor, ClosableViewModelBase popUpWindowOwner, double size, int maxPictures)
            : base((BrowserWindowViewModelBase)null)
        {
            _textAndSymbolComparer = new TextAndSymbolComparer(false);
            _editingContext = editingContext;
            // When the context's Locale is not a Locale instance, the cast gives null, and null is
            // passed to the browser and editor.
            _locale = editingContext.Locale as Locale;
            _searchGridPictures = searchGridPictures;
            _popUpWindowOwner = popUpWindowOwner;
            _getCurrentPicture = getCurrentPicture;
            _getCurrentSymbolColor = getCurrentSymbolColor;
            _setPictureCommand = setPictureCommand;
            _removePictureCommand = removePictureCommand;
            _maxPictures = maxPictures;
            _size = size;
        }

        private List<TextAndSymbol> _additionalPictures = new List<TextAndSymbol>();

        public void UpdateGallery(string searchText, IEnumerable<TextAndSymbol> additionalPictures)
        {
            // A null list is treated as empty.
            if (additionalPictures == null)
                additionalPictures = new TextAndSymbol[0];

            // A search runs if the text changed, or if any of the first _maxPictures distinct
            // extra pictures is missing from the current items. Example: with items [A,B], max 2
            // and extras [B,A,C], the distinct first two are [B,A] and none are missing, so there
            // is no search. Extras [C] would trigger one. Removing extras alone does not trigger a
            // search.
            if(_searchText != searchText ||
               additionalPictures.Distinct(_textAndSymbolComparer).Take(_maxPictures).Except(ConvertItemsToTextAndSymbols(), _textAndSymbolComparer).Any())
            {
                _searchText = searchText;
                _additionalPictures = new List<TextAndSymbol> (additionalPictures);
                Search(false);
            }
        }

        /// <summary>
        /// Guards Items while it is copied here and while it is filled on the UI thread.
        /// </summary>
        readonly object _itemsUpdateLock = new object();
        IReadOnlyCollection<TextAndSymbol> ConvertItemsToTextAndSymbols()
        {
            lock (_itemsUpdateLock)
            {
                return Items.Select(i => new TextAndSymbol(i.Caption, i.ImageSymbol)).ToArray();
            }
        }

        /// <summary>
        /// Holds the last result list shown, for the change check on the UI thread.
        /// </summary>
        private List<TextAndSymbol> _results = new List<TextAndSymbol>();

        protected override void Search(System.Threading.CancellationToken cancellationToken)
        {
            Task.Run(() =>
            {
                List<TextAndSymbol> results = new List<TextAndSymbol>();
                var additionalSearchOptionsResults = new List<TextAndSymbol>();
                // The fields _additionalPictures and _searchText are read when the task runs, not
                // when Search is called.
                foreach (var pic in _additionalPictures)
                {
                    // An extra picture is kept only if the service is a PictureSearchService and
                    // its symbol is a LibrarySymbol. A blank caption from the service keeps the
                    // picture's own text.
                    if (_editingContext.TextProcessor.PictureSearchService is PictureSearchService pictureSearchService)
                    {
                        if (pic?.Symbol is LibrarySymbol symbol)
                        {
                            string caption = pictureSearchService.GetCaptionForSymbolReference(symbol.SymbolReference);
                            TextAndSymbol newPicture = string.IsNullOrWhiteSpace(caption) ? pic : new TextAndSymbol(caption, symbol);
                            results.Add(newPicture);
                        }

                    }
                }

                // A null or empty text skips the text search, leaving only the extra pictures.
                if (!string.IsNullOrEmpty(_searchText))
                {
                    additionalSearchOptionsResults =
                            _editingContext.TextProcessor.PictureSearchService.Search(_searchText,
                                PredictiveSearch.StartsWith, null).Select(p => new TextAndSymbol(p.Caption, p.Image)).ToList();
                }
                results.AddRange(additionalSearchOptionsResults);
                // Extra pictures come first, so they take the slots and win over duplicate search
                // hits. The comparer ignores text and compares symbol content only.
                results = results.Distinct(_textAndSymbolComparer).Take(_maxPictures).ToList();


                ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() =>
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        // The check compares sets in both directions, so a change of order alone
                        // counts as no change. For example, old [A,B] and new [B,A] leave the
                        // items untouched.
                        if(results.Except(_results, _textAndSymbolComparer).Any() || _results.Except(results, _textAndSymbolComparer).Any())
                        {
                            _results = results;

                            // The old results are cleared before the new items are added under the
                            // lock.
                            ResultPanel.Clear();
                            lock (_itemsUpdateLock)
                            {
                                foreach (var p in results)
                                    Items.Add(new SearchResultViewModel<double>(p.Text, p.Symbol, _size));
                            }
                        }
                    }

                    // Cancellation is checked again so that a cancelled search raises no
                    // SuggestionsChanged event.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        SuggestionsChanged?.Invoke(this, EventArgs.Empty);
                    }

                    // Selection is updated even after cancellation. It becomes null when no item's
                    // symbol content matches the current picture.
                    var currentPicture = _getCurrentPicture.Invoke();
                    if (currentPicture != null)
                    {
                        //update selection
                        SelectedItem =
                            Items.FirstOrDefault(p => p.ImageSymbol.ContentEquals(currentPicture));
                    }
                });
            }).ContinueWith(
                t => Logger.Instance.Error($"Failed to generate picture suggestions: {t.Exception}"),
                TaskContinuationOptions.OnlyOnFaulted);

        }
    }

    /// <summary>
    /// Compares TextAndSymbol values by symbol content and, optionally, by text.
    /// </summary>
    public class TextAndSymbolComparer : System.Collections.Generic.IEqualityComparer<TextAndSymbol>
    {
        private readonly bool _matchText;

        public TextAndSymbolComparer(bool matchText)
        {
            _matchText = matchText;
        }
        public bool Equals(TextAndSymbol x, TextAndSymbol y)
        {
            // With _matchText false the text is skipped. Symbols are compared through
            // NullableComparer with ContentEquals.
            return (!_matchText || NullableComparer.AreEqual(x.Text, y.Text)) &&
                NullableComparer.AreEqual(x.Symbol, y.Symbol,
                    (a, b) => a.ContentEquals(b));
        }

        public int GetHashCode(TextAndSymbol obj)
        {
            // When text is ignored, every object hashes to 0. This stays consistent with Equals
            // but puts all items in one bucket, so Distinct and Except fall back to pairwise
            // Equals calls.
            return _matchText ? obj.Text.GetHashCode() : 0;
        }
    }
}
