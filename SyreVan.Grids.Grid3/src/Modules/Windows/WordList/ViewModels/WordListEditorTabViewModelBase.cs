/*
 * Presents a stored word list as editable item view models in a browser tab, with a single-word
 * editor, a grammar panel, search filtering, sorting, deduplication and a confirm-or-discard
 * close. Edits to the selected item arrive through TextEditing.TextChanged, which marks the tab
 * dirty and queues a deferred re-sort of just that item. Changing the selection loads the item
 * into TextEditing and decides whether the grammar panel shows. The grammar visibility choice
 * lives in a static field shared by every editor instance. On close, the edit action built from
 * the word list is applied through the editing context and undone again unless the user confirmed.
 * WordListItemViewModel maps a model's text and image and tracks whether its image may still be
 * replaced by an automatically chosen symbol.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.Views;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Conversion;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels
{
    /// <summary>
    /// Adds word-list specifics (grammar, sorting, dirty tracking, undoable close) on top of the
    /// generic editable text list tab.
    /// </summary>
    public abstract class WordListEditorTabViewModelBase :
        EditableTextListTabViewModelBase<WordListItemViewModel, WordListItem>,
        ITextEditingViewModel
    {
        #region Fields

        /// <summary>
        /// Static, so a user's choice to show or hide grammar carries over to editors opened later;
        /// null means never set and reads as false.
        /// </summary>
        private static bool? _isGrammarVisible;
        /// <summary>
        /// Built from the word list at construction; its Original is compared with the live list on
        /// close, and the action is then done (and possibly undone) through the editing context.
        /// </summary>
        private readonly WordListEditAction _editAction;
        private readonly GridEditingContext _editingContext;
        /// <summary>
        /// Each queued message leads to Sort(singleItem: true); the lambda ignores the message
        /// contents.
        /// </summary>
        private readonly EventAggregator<EventArgs> _reorderWordListPostponer;
        /// <summary>
        /// Turned off while a newly selected item is loaded into the editor, so the text-change
        /// events that loading raises do not mark the list dirty.
        /// </summary>
        private bool _changesAreDirty = true;
        private WordListSorter _wordListSorter;
        /// <summary>
        /// Set only by BrowserItemChosen; it suppresses the discard prompt on close and keeps the
        /// applied edit action from being undone.
        /// </summary>
        private bool _okPressed;
        /// <summary>
        /// Set at the very end of OnDispose so a deferred sort that fires afterwards returns
        /// without touching the items.
        /// </summary>
        private bool _disposed;
        private readonly WordListAdditionalButtonsViewModel _additionalButtons;

        #endregion

        #region Constructor

        public WordListEditorTabViewModelBase(SyreVan.Grids.Storage.Grid3.Grids.WordList wordList,
                                              GridEditingContext editingContext,
                                              SingleTabBrowserWindowViewModel parent,
                                              WordListItem selection,
                                              bool addNew = false)
            : base(
                parent,
                wordList.Items,
                editingContext.Grid.GridSet.Settings,
                w => new(
                    w,
                    editingContext.Grid.GridSet.TextProcessor
                )
            )
        {
            // The comparer follows the grid set's language and is shared with the sorter, so A-Z
            // ordering matches that language.
            StringComparer = ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetStringComparer(editingContext.Grid.GridSet.Settings.Language, true);
            _wordListSorter = new WordListSorter(StringComparer,
                                                 editingContext.Grid.GridSet.TextProcessor.Predictor);
            _reorderWordListPostponer = new EventAggregator<EventArgs>(l => Sort(singleItem: true),
                                                                       250,
                                                                       true);
            _editingContext = editingContext;
            Parent = parent;
            WordList = wordList;
            _editAction = new WordListEditAction(wordList);
            GridSet = editingContext.Grid.GridSet;

            // CustomSideBar
            CustomSideBar = AddDisposable(new WordListCustomSidebarViewModel(this));

            // SearchBar 
            SearchBar = new SearchBarViewModel(this, true, String.Empty);

            // The TextChanged handler is registered with both its subscribe and its unsubscribe
            // lambda alongside the other disposables.
            TextEditing = AddDisposable(new WordEditingViewModel(editingContext, parent, editingContext.Grid.GridSet.Locale));
            AddDisposableEventHandler<EventHandler<WordEditorTextChangedEventArgs>>(
                a => TextEditing.TextChanged += a,
                a => TextEditing.TextChanged -= a,
                OnTextChanged);

            // GrammarPanel
            GrammarPanel = AddDisposable(new GrammarCommandParametersViewModel(TextEditing, editingContext.Grid.GridSet.Locale.Verber, editingContext.Grid.GridSet.Locale.Nouner) { IsGrammarVisible = _isGrammarVisible ?? default });

            //
            // Sub views
            //
            _additionalButtons = AddDisposable(new WordListAdditionalButtonsViewModel(this));


            // Filtering View
            FilteredWordListItemsView = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>()
                                                        .Create<IBindingMultiSelectCollectionView<WordListItemViewModel>, WordListItemViewModel>(TextItemsView);
            // FilterItem is evaluated by this view; Search calls Refresh to re-apply it after the
            // search text changes.
            FilteredWordListItemsView.SetFilter(FilterItem);
          
            
            // Add a new entry automatically if the wordlist is empty.
            if (!TextItems.Any() || addNew)
            {
                // Add is asynchronous but constructors cannot await, so this call blocks until it
                // finishes, including any message box CanAdd shows.
                this.Add().Wait();
            }
            // Falls back to the last item when selection is null or is not among the items.
            SelectItem(TextItems.SingleOrDefault(i => i.Model == selection) ?? TextItems.Last());

            // Reset last because the add and selection above can set IsDirty through
            // HandleCollectionChanged and OnTextChanged.
            IsDirty = false;
        }
        
        public override ViewModelBase AdditionalButtons => _additionalButtons;
        
        #endregion

        #region Properties / Fields


        public WordEditingViewModel TextEditing { get; }

        public GrammarCommandParametersViewModel GrammarPanel { get; }

        public IGridSetViewModel GridSet { get; }

        GrammarEditingViewModel ITextEditingViewModel.TextEditing => TextEditing;

        public override string Name => T("Word list", "Word List Editor");

        public double Scale => 2;

        public StringComparer StringComparer { get; }

        public IBindingCollectionView<WordListItemViewModel> FilteredWordListItemsView { get; }

        protected SingleTabBrowserWindowViewModel Parent { get; }

        protected SyreVan.Grids.Storage.Grid3.Grids.WordList WordList { get; }

        #endregion

        public override void OnNavigated()
        {
            // ShowBrowserWindowViewModel hides Cancel on phones before showing the window, and
            // this turns it back on once the tab is navigated to.
            Parent.IsCancelVisible = true;
            ((WordListCustomSidebarViewModel)CustomSideBar).IsEnabled = true;
            base.OnNavigated();
        }

        protected override void OnAdd(WordListItem model)
        {
            // A new word starts without a part of speech, so selecting it leaves the grammar panel
            // hidden unless the user had turned grammar on.
            model.PartOfSpeech = PartOfSpeech.None;
        }

        protected override void OnAdd(WordListItemViewModel viewModel)
        {
            TextEditing.FocusSymbolTextBox();
        }

        /// <summary>
        /// Preview edits and edits made while a selection is being loaded leave IsDirty alone; the
        /// re-sort is queued only for real edits to the current item, not for a switch of item.
        /// </summary>
        private void OnTextChanged(object sender, WordEditorTextChangedEventArgs args)
        {
            if (SingleSelectedItem != null &&
                _changesAreDirty &&
                !args.IsPreview)
            {
                IsDirty = true;
            }
            RefreshAddCommand();
            if (SingleSelectedItem != null &&
                !args.IsChangingSelectedItem)
            {
                _reorderWordListPostponer.QueueMessageReceived(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Items with empty text always pass, which keeps a freshly added blank word visible while
        /// filtering; e.g. searching "ca" keeps "Cat" and "" but hides "dog".
        /// </summary>
        private bool FilterItem(WordListItemViewModel item)
        {
            if (!SearchBar.HasSearchText || item == null)
                return true;
            var text = item.FullText.Text;
            return String.IsNullOrEmpty(text) ||
                   text.IndexOf(SearchBar.SearchText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        protected override void Search(System.Threading.CancellationToken cancellationToken)
        {
            FilteredWordListItemsView.Refresh();
            // Once the search is cleared, the view's current item is selected again so the editor
            // matches the now unfiltered list.
            if (!SearchBar.HasSearchText)
            {
                SelectItem(FilteredWordListItemsView.CurrentItem);
            }
        }

        #region SingleSelectedItem

        /// <summary>
        /// Before switching, the outgoing item's text is trimmed, and dirty tracking is paused so
        /// that loading the new item into the editor does not count as an edit.
        /// </summary>
        protected override void OnSingleSelectedItemChanged(WordListItemViewModel value)
        {
            var showTextEditor = (value != null);
            ShowTextEditor = showTextEditor;
            if (showTextEditor)
            {
                _changesAreDirty = false;
                TextEditing.SelectedItem?.FullText.Trim();
                TextEditing.SelectedItem = value;
                // Grammar shows if the user turned it on or the word has a part of speech; e.g.
                // with the static unset and a noun selected, the else branch runs and also records
                // true in the shared static.
                if (!(_isGrammarVisible ?? default) && TextEditing.PartOfSpeech == PartOfSpeech.None)
                {
                    IsGrammarVisible = false;
                }
                else
                {
                    IsGrammarVisible = true;
                }
                _changesAreDirty = true;
            }
            else
            {
                TextEditing.SelectedItem = null;
                // Only the panel is hidden here, not the shared static, so the user's preference
                // is still in force when the next item is selected.
                GrammarPanel.IsGrammarVisible = false;
            }
            ToggleGrammarCommand.IsEnabled = showTextEditor;
        }

        #endregion

        protected override void HandleCollectionChanged()
        {
            // Any add or remove counts as an unsaved change.
            IsDirty = true;
            base.HandleCollectionChanged();
        }

        #region ShowTextEditor

        private bool _showTextEditor;

        public bool ShowTextEditor
        {
            get => _showTextEditor;
            set
            {
                _showTextEditor = value;
                NotifyOfPropertyChange("ShowTextEditor");
            }
        }

        #endregion

        #region Sort Options

        private bool _toolsMenuOpen;
        private object _toolsMenuSelectedItem;

        public bool ToolsMenuOpen
        {
            get => _toolsMenuOpen;
            set
            {
                _toolsMenuOpen = value;
                NotifyOfPropertyChange("ToolsMenuOpen");
            }
        }

        /// <summary>
        /// MenuItem for the dropdown that lists the sort options.
        /// </summary>
        public Object ToolsMenuSelectedItem
        {
            get => _toolsMenuSelectedItem;
            set
            {
                _toolsMenuSelectedItem = value;
                NotifyOfPropertyChange("ToolsMenuSelectedItem");

                // Allow a dropdown item to be clicked multiple times without the actual dropdown raising a change
                // notification.  This is important not only when clicking a menu item that is already selected, but
                // when starting over with a previously selected wordlist sorting option.
                if (value != null)
                {
                    // Resetting to null after the current change lets the same sort option be
                    // chosen again and still raise a change.
                    QueueOnUIThread(() => ToolsMenuSelectedItem = null);
                }
            }
        }

        List<NameImageValueViewModel<WordListSorting>> _sortOptions;

        /// <summary>
        /// Built once on first access; the most-common-first option is offered only when the text
        /// processor has a predictor.
        /// </summary>
        public IEnumerable<NameImageValueViewModel<WordListSorting>> SortOptions => _sortOptions ??= GetSortOptionsViewModels().ToList();

        private IEnumerable<NameImageValueViewModel<WordListSorting>> GetSortOptionsViewModels()
        {
            yield return new NameImageValueViewModel<WordListSorting>(WordListSorting.None, T("No sort order", "Word List Editor"));
            yield return new NameImageValueViewModel<WordListSorting>(WordListSorting.Ascending, T("Sort A-Z", "Word List Editor"));
            if (_editingContext.Grid.GridSet.TextProcessor.Predictor != null)
                yield return new NameImageValueViewModel<WordListSorting>(WordListSorting.MostCommonFirst, T("Sort most common first", "Word List Editor"));
        }

        public NameImageValueViewModel<WordListSorting> SelectedSortOption
        {
            // Returns null when the list's stored sorting has no matching option, such as
            // most-common-first without a predictor.
            get => SortOptions.FirstOrDefault(i => i.Value == WordList.Sorting);
            set
            {
                // Reselecting the current option does nothing; any other choice stores the new
                // sorting on the word list and re-sorts every item.
                if (WordList.Sorting == value.Value)
                    return;
                
                WordList.Sorting = value.Value;
                NotifyOfPropertyChange("SelectedSortOption");
                Sort(false);
            }
        }

        [DependsOn("SelectedSortOption")]
        public bool IsManualSorting => WordList.Sorting == WordListSorting.None;

        /// <summary>
        /// If the sorter returns null, additionalItems are appended unsorted. A full sort replaces
        /// all models and reselects the previously selected model. A single-item sort moves only
        /// the selected item: e.g. selected at position 4 with sorted index 1, it is removed,
        /// inserted at 1 and reselected.
        /// </summary>
        protected void Sort(bool singleItem, IEnumerable<WordListItem> additionalItems = null)
        {
            if (_disposed)
                return;

            var sorting = _wordListSorter.Sort(WordList, additionalItems);
            if (sorting == null)
            {
                if (additionalItems != null)
                {
                    TextItems.AddRangeModels(additionalItems);
                }
                return;
            }

            var currentPosition = TextItemsView.CurrentPosition;
            // CurrentPosition may be outside the list (e.g. -1 with nothing current), in which
            // case no item counts as selected.
            var selected = 0 <= currentPosition && currentPosition < TextItems.Count ? TextItems[currentPosition] : null;
            if (!singleItem)
            {
                var selectedModel = selected?.Model;
                TextItems.AddRangeModels(sorting, true);
                if (selectedModel != null && TextItems.Any())
                {
                    SelectItem(TextItems.First(i => i.Model == selectedModel) ?? TextItems.First());
                }
            }
            else if (selected != null)
            {
                var newIndex = sorting.IndexOf(selected.Model);
                // Already in its sorted place, so the list is left untouched and no extra change
                // notifications fire.
                if( newIndex == currentPosition )
                {
                    return;
                }
                TextItems.Remove(selected);
                TextItems.Insert(newIndex, selected);
                SelectItem(TextItems[newIndex]);
            }
        }
        #endregion

        public bool IsGrammarVisible
        {
            get => _isGrammarVisible ?? default;
            set
            {
                // Both the static and the panel are checked, so the panel is synced even when only
                // it differs, for example after it was hidden for an empty selection.
                if (_isGrammarVisible == value && GrammarPanel.IsGrammarVisible == value)
                    return;

                _isGrammarVisible = value;
                GrammarPanel.IsGrammarVisible = value;
                NotifyOfPropertyChange("IsGrammarVisible");
            }
        }

        RelayCommand _toggleGrammarCommand;
        public RelayCommand ToggleGrammarCommand => _toggleGrammarCommand ??= new RelayCommand(() => IsGrammarVisible = !IsGrammarVisible);

        [DependsOn("IsGrammarVisible")]
        public string ShowHideGrammarText => IsGrammarVisible
                                                 ? T("Hide Grammar", "Word List Editor")
                                                 : T("Show Grammar", "Word List Editor");

        protected override async Task<bool> CanAdd()
        {
            // WordList.GetErrorMessage decides from the current item count; a null or empty
            // message means another item may be added.
            var message = SyreVan.Grids.Storage.Grid3.Grids.WordList.GetErrorMessage(TextItems.Count);

            if (String.IsNullOrEmpty(message))
            {
                return true;
            }
            else
            {
                await MessageBoxUtility.ShowAsync(message);
                return false;
            }
        }

        internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            // The editor's selection is cleared before the base handles the choice, and the
            // confirmation is recorded for RequestCloseWindow.
            TextEditing.SelectedItem = null;
            _okPressed = true;
            return await base.BrowserItemChosen(result);
        }

        #region Cancelling / Closing

        public override async Task<bool> RequestCloseWindow()
        {
            // Closing goes through without a prompt or an action when the contents still equal the
            // original.
            if (WordList.ContentEquals(_editAction.Original))
            {
                return true;
            }
            if (!_okPressed &&
                await MessageBoxUtility.ShowAsync(T("You have made changes to this word list.  Are you sure you want to discard these changes?", "Word List Editor"),
                                                  T("Unsaved Changes", "Word List Editor"),
                                                  PlatformMessageBoxButton.YesNo,
                                                  PlatformMessageBoxResult.Yes) == PlatformMessageBoxResult.No)
            {
                return false;
            }
            // Even a discard goes through the editing context: the action is done and, without
            // confirmation, undone straight away.
            _editingContext.DoAction(_editAction);
            if (!_okPressed)
            {
                _editingContext.UndoLastAction();
            }
            return await base.RequestCloseWindow();
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Trims every item's text in place and removes items left empty; OnDispose runs it before
        /// the base disposal.
        /// </summary>
        protected void ClearEmptyItems()
        {
            var itemsToRemove = new List<WordListItemViewModel>();
            foreach (var textItem in TextItems.ToList())
            {
                textItem.FullText.Trim();
                if (String.IsNullOrEmpty(textItem.FullText.Text))
                {
                    itemsToRemove.Add(textItem);
                }
            }
            TextItems.RemoveRange(itemsToRemove);
        }

        ICommand _deduplicateCommand;
        public ICommand DeduplicateCommand => _deduplicateCommand ??= new RelayCommand(_ => Deduplicate());
        
        private void Deduplicate()
        {
            // Groups by trimmed text with ordinary case-sensitive equality and keeps the first of
            // each group; e.g. "cat", " cat", "Cat" leaves "cat" and "Cat".
            var itemsToRemove = TextItems.Except(
                from i in TextItems
                let text = i.FullText.Text.Trim()
                group i by text into unique
                select unique.First()
            ).ToList();
            
            TextItems.RemoveRange(itemsToRemove);
        }

        protected override void OnDispose()
        {
            // Cleanup runs while the base is still intact; _disposed is set only after the base
            // disposal.
            ClearEmptyItems();
            base.OnDispose();
            _disposed = true;
        }

        #endregion

        #region Public Methods

        public static async Task ShowBrowserWindowViewModel(
            SyreVan.Grids.Storage.Grid3.Grids.WordList wordList,
            ClosableViewModelBase parent,
            GridEditingContext editingContext,
            WordListItem selection = null)
        {
            // The tab is created by the window manager inside a factory the window invokes; the
            // window view model is disposed once the awaited show completes.
            var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
            using (var viewModel = new SingleTabBrowserWindowViewModel(
                w => windowManager.CreateWordListEditorTabViewModel(wordList, editingContext, (SingleTabBrowserWindowViewModel)w, selection, false),
                @"\Resources\WindowIcons\edit.png",
                new Size(880, 570)))
            {
                if (PlatformUtility.PlatformType == PlatformType.Phone)
                    viewModel.IsCancelVisible = false;
                await windowManager.ShowSingleTabBrowserWindowAsync(viewModel, parent);
            }
        }

        #endregion
    }

    public class WordListItemViewModel : SearchResultViewModel<WordListItem>
    {
        private bool _autoSelectImageSymbol;

        public WordListItemViewModel(
            WordListItem model,
            SyreVan.Text.TextProcessing.TextProcessor textProcessor)
            : base(model: model)
        {
            // Auto-selection stays on when the stored image is missing and no best symbol exists,
            // or when the image equals the best symbol, meaning the image still looks
            // automatically chosen.
            var symbol = ImageSymbol;
            var autoSymbol = FullText.GetBestSymbol(textProcessor.Predictor);
            _autoSelectImageSymbol = symbol == null && autoSymbol == null ||
                                     symbol != null && symbol.ContentEquals(autoSymbol);
        }

        public TextBase FullText
        {
            get => Model.Text;
            set
            {
                // The stored text is a clone reduced by ExtractSignificantChild; clearing the text
                // turns automatic image selection back on.
                Model.Text = DocumentController.ExtractSignificantChild(value.Clone());
                NotifyOfPropertyChange("FullText");
                if (value.Text.Length == 0)
                {
                    _autoSelectImageSymbol = true;
                }
            }
        }

        [DependsOn("FullText")]
        public override string Caption => FullText.Text;

        public override ISymbol ImageSymbol
        {
            get => GridImageSymbolConverter.Convert(Model.Image);
            set
            {
                Model.Image = GridImageSymbolConverter.ConvertBack(value);
                NotifyOfPropertyChange("ImageSymbol");
            }
        }

        public void SetImageSymbol(ISymbol symbol, bool overrideSymbol)
        {
            // Example: with auto-selection on, SetImageSymbol(s, false) sets s and stays
            // automatic; SetImageSymbol(s, true) always sets s and stops later automatic picks
            // until the text is cleared.
            if (overrideSymbol ||
                _autoSelectImageSymbol)
            {
                ImageSymbol = symbol;
                if (overrideSymbol)
                {
                    _autoSelectImageSymbol = false;
                }
            }
        }
    }
}
