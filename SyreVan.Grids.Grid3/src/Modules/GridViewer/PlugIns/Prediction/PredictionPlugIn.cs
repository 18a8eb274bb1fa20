/*
 * Feeds a grid's prediction cells and edits its word list. It finds the word at the caret of the
 * current workspace and builds a candidate list of word completions, spellings, symbols or verb
 * conjugations. Each list goes through UpdatePredictions, which publishes it to the prediction
 * auto-content source and records undo state, a per-grid cache and the auto-complete context. Grid
 * and indicator changes call OnGridChanged, which re-runs whichever prediction kind is current.
 * Word-list edits go through the grid's word list auto-content source and set a dirty flag that
 * SaveGridSet clears; a separate path fills a second source from a sentence suggestion service.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent.Table;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.PersonalDictionary;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.ImageUrlHandlers;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Text.TextProcessing.Spinnaker;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.WordListSources;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using SyreVan.Text.ObjectModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using DocumentController = SyreVan.Text.ObjectModel.Controller.DocumentController;
using SyreVan.Grids.Storage.Grid3.Common.ValueTrees;
using SyreVan.Grids.Grid3.Framework.Services;
using Direction = SyreVan.Text.ObjectModel.Controller.Direction;
using LocaleStringComparer = SyreVan.Text.LocaleStringComparer;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
    /// <summary>
    /// Holds two auto-content sources for its whole lifetime and several pieces of shared state: an
    /// undo stack, a per-grid cache of the last suggestions, and the pending word-list item.
    /// </summary>
    public class PredictionPlugIn : PlugInBase
    {
        private readonly SpinnakerAutoContentSource _spinnakerAutoContentSource;
        private readonly PredictionAutoContentSource _predictionAutoContentSource;
        /// <summary>
        /// Keyed by grid name. UpdatePredictions writes an entry only when the grid's prediction
        /// source is PersonalDictionarySpellingAndWordList, replacing any earlier entry.
        /// OnGridChanged reads it back to restore that grid's last list and prediction type.
        /// </summary>
        private readonly ConcurrentDictionary<string, Tuple<PredictionType, List<PredictionCellContent>>> _lastSuggestedPredictions;
        /// <summary>
        /// The most recent list published by UpdatePredictions, together with its type.
        /// PushUndoState copies it onto the undo stack, so it must have been set by at least one
        /// UpdatePredictions call first.
        /// </summary>
        private Tuple<PredictionType, List<PredictionCellContent>> _lastSuggestedPredictionsForUndo;
        /// <summary>
        /// Entries are (id, prediction type, predictions). The constructor sets a limit of 20.
        /// </summary>
        private readonly MaxStack<Tuple<string, PredictionType, List<PredictionCellContent>>> _undoStack;
        /// <summary>
        /// ID of the workspace plug-in that was current at the last UpdatePredictions.
        /// OnGridChanged compares it with the current one and rebuilds word completions from
        /// scratch when they differ.
        /// </summary>
        private string _currentPlugInId;
        /// <summary>
        /// Caps lock and shift keys. A change to either one makes HandleIndicatorStatusChanged
        /// refresh the predictions.
        /// </summary>
        private readonly IEnumerable<IIndicatorStateKey> _indicatorStateKeys;
        /// <summary>
        /// Its enabled state is copied onto the prediction source's UpdateVerbCells flag through
        /// the handler wired in the constructor.
        /// </summary>
        private readonly DisablingTokenSource _disablingUpdateVerbCellsTokenSource;

        public PredictionPlugIn(PredictionPlugInDefinition definition, IGridViewer gridViewer) : base(definition, gridViewer)
        {
            // Both sources are registered with AddDisposable, so they are disposed together with
            // the plug-in.
            _spinnakerAutoContentSource = AddDisposable(new SpinnakerAutoContentSource());
            _predictionAutoContentSource = AddDisposable(new PredictionAutoContentSource());

            _lastSuggestedPredictions = new ConcurrentDictionary<string, Tuple<PredictionType, List<PredictionCellContent>>>();

            _undoStack = new MaxStack<Tuple<string, PredictionType, List<PredictionCellContent>>>(20);

            // ToList materialises the keys once, so each indicator event checks a fixed list
            // instead of re-running the Select.
            _indicatorStateKeys = new IndicatorCommandDefinition[] { CapsLockCommandDefinition.Instance, ToggleShiftCommandDefinition.Instance }.Select(cd => cd.ToIndicatorStateKey()).ToList();
            // Paired add and remove delegates tie the subscription to the plug-in's disposables.
            AddDisposableEventHandler<EventHandler<IndicatorStateChangedEventArgs>>(h => GridApp.IndicatorStatus.IndicatorStatusChanged += h, h => GridApp.IndicatorStatus.IndicatorStatusChanged -= h, HandleIndicatorStatusChanged);

            _disablingUpdateVerbCellsTokenSource = new DisablingTokenSource();
            // Tokens handed out by GetUpdateVerbCellsDisablingToken drive this event. Each change
            // in enabled state is pushed straight into
            // _predictionAutoContentSource.UpdateVerbCells.
            AddDisposableEventHandler<EventHandler<ValueEventArgs<bool>>>(h => _disablingUpdateVerbCellsTokenSource.IsEnabledChanged += h, h => _disablingUpdateVerbCellsTokenSource.IsEnabledChanged -= h, (sender, args) => _predictionAutoContentSource.UpdateVerbCells = args.Value);
        }

        /// <summary>
        /// Set by AddToWordList when the location is Pending, and read later by InsertWordListItem.
        /// </summary>
        internal AddToWordListAction CurrentInsertWordListItemAction { get; set; }

        /// <summary>
        /// The item built when a Pending add was requested. InsertWordListItem inserts it, or, when
        /// it is null, only refreshes the word list cells.
        /// </summary>
        internal WordListItem CurrentInsertWordListItem { get; set; }

        /// <summary>
        /// Set on every UpdatePredictions call. OnGridChanged switches on it to decide which
        /// prediction to re-run, and may overwrite it from the per-grid cache.
        /// </summary>
        internal PredictionType CurrentPredictionType { get; private set; }

        internal static IndicatorStateKey CreateChangeWordListIndicatorStateKey(WordList wordList)
        {
            // The key matches change-word-list commands whose parameter word list has the same
            // GetHashCode as the given list, so matching relies on hash equality rather than on
            // reference identity.
            return new CommandDefinitionIndicatorStateKey<int>(ChangeWordListCommandDefinition.Instance, c => ChangeWordListCommandDefinition.GetWordList(c.Parameters).GetHashCode(), wordList.GetHashCode(), ChangeWordListCommandDefinition.Instance);
        }

        internal static IndicatorStateKey CreateRevertWordListIndicatorStateKey(bool enabled)
        {
            // The key matches revert commands by their indicator-enabled parameter. OnGridChanged
            // marks the true variant Selected on every real grid change.
            return new CommandDefinitionIndicatorStateKey<bool>(RevertToGridWordListCommandDefinition.Instance, c => IndicatorCommandDefinition.GetIndicatorEnabled(c.Parameters), enabled, ChangeWordListCommandDefinition.Instance);
        }

        public bool UpdateVerbCells => _predictionAutoContentSource.UpdateVerbCells;

        private void HandleIndicatorStatusChanged(object sender, IndicatorStateChangedEventArgs e)
        {
            // Any sender that is not a workspace plug-in counts as having prediction enabled.
            var predictionPlugIn = (sender as Framework.Workspace.WorkspacePlugIn);
            bool predictionEnabled = predictionPlugIn?.PredictionEnabled ?? true;

            if (predictionEnabled)
            {
                // OnGridChanged(null) skips the revert indicator and the command batch handling.
                // For PersonalDictionarySpellingAndWordList grids it also returns before
                // recomputing.
                if (e.HasChanged(_indicatorStateKeys))
                    OnGridChanged(null);
            }
        }

        public override AutoContentSource GetAutoContentSource(string autoContentType)
        {
            // Prediction and SpinnakerAutoContent return the shared instances. WordList builds a
            // new source on each call and adds each one to the disposables.
            if (autoContentType == "Prediction")
                return _predictionAutoContentSource;
            if (autoContentType == "SpinnakerAutoContent")
                return _spinnakerAutoContentSource;
            if (autoContentType == "WordList")
                return AddDisposable(new WordListAutoContentSource(GridViewer, false));
            return base.GetAutoContentSource(autoContentType);
        }

        internal static CommandDefinitionIndicatorStateKey<string> CreateIndicatorStateKey(TextBase text)
        {
            // Matches insert-auto-content commands by their text string. UpdatePredictions uses it
            // with the first prediction plus a trailing space to mark the cell that auto-complete
            // would insert.
            return new CommandDefinitionIndicatorStateKey<string>(InsertAutoContentCommandDefinition.Instance, c => GrammarCommandDefinition.GetText(c.Parameters).Text, text.Text, null);
        }

        internal void PredictThis(WordList wordList, WordListAction action)
        {
            // Add maps to a Word insert and every other action maps to Text.
            var insertType = action == WordListAction.Add ? InsertAutoContentType.Word : InsertAutoContentType.Text;
            var wordListItems = wordList.Items.Select(x => new PredictionCellContent(x, insertType,
                GridViewer.GridSet.Settings.ShowSymbols ? TextProcessor : null));

            // Published as WordList, which UpdatePredictions treats as event-only; the grammar
            // cells are refreshed afterwards.
            UpdatePredictions(wordListItems.ToList(), PredictionType.WordList);
            GrammarHelper.UpdateGrammarCells(GridViewer);
        }

        internal void ChangeWordList(WordList wordList, IndicatorStateKey key)
        {
            // When the grid has no word-list paginator, only the indicator below changes.
            var currentWordListAutoContentSource = GetCurrentWordListAutoContentSource();
            if (currentWordListAutoContentSource != null)
            {
                currentWordListAutoContentSource.SetWordList(wordList, true);
                GrammarHelper.UpdateGrammarCells(GridViewer);
            }
            GridViewer.SetIndicatorStatus(key, IndicatorStatus.Selected);
        }

        private WordListAutoContentSource GetCurrentWordListAutoContentSource()
        {
            // Takes the first paginator of type WordList. The explicit cast throws
            // InvalidCastException if its source is of another type.
            var paginator = GridViewer.Grid.AutoContentPaginators.FirstOrDefault(x => x.AutoContentType == "WordList");
            if (paginator == null)
                return null;
            return (WordListAutoContentSource) paginator.Source;
        }

		/// <summary>
		/// Builds word completions for the word at the caret. When suggestions is passed in, as
		/// OnGridChanged does with cached lists, candidate building is skipped and only the size
		/// cap below applies.
		/// </summary>
		internal void PredictWordCompletion(IEnumerable<PredictionCellContent> suggestions = null, bool allowRaiseTargetsAvailableEvent = true)
		{
			var grid = GridViewer.Grid;
			if (grid == null)
                return;
            // A null result means there is no text context. Word means the caret is inside a word,
            // and Text means it comes after a finished word.
            var insertType = GetCurrentWordFromTextContext(GridViewer.CurrentWorkspacePlugIn?.Context, out var word, out var symbolRun);
			var gridModel = grid.Model.Grid;
            var maxSuggestions = GetMaxSuggestions(gridModel);
            var comparer = GridViewer.GridSet.Locale.GetStringComparer(true, true);
			// With no text context or no prediction cells on the grid, an empty list is published
			// so stale suggestions are cleared.
			if (!insertType.HasValue || maxSuggestions == 0)
			{
				UpdatePredictions(new List<PredictionCellContent>(), PredictionType.WordCompletion);
				return;
			}
            if (suggestions == null)
            {
                suggestions = new PredictionCellContent[0];
                // Word list items are offered for the three word-list sources. The prefix filter
                // applies only inside a word, so after a finished word (Text) every word list item
                // is offered.
                if (gridModel.PredictionSource == GridPredictionSource.SpellingAndWordList ||
                    gridModel.PredictionSource == GridPredictionSource.PersonalDictionaryAndWordList ||
                    gridModel.PredictionSource == GridPredictionSource.PersonalDictionarySpellingAndWordList)
                {
                    // word list
                    suggestions = gridModel.WordList.Items.Where(w => insertType == InsertAutoContentType.Text || LocaleStringComparer.StartsWith(w.Text.Text, word, comparer))
                        .Select(w => new PredictionCellContent(w, InsertAutoContentType.Word, TextProcessor));
                }
                // Dictionary suggestions exclude the words gathered in exceptions. The whole chain
                // is deferred LINQ and runs only at the ToList call at the end.
                if (gridModel.PredictionSource == GridPredictionSource.WordForm || gridModel.PredictionSource == GridPredictionSource.PersonalDictionaryAndWordList)
                {
                    IEnumerable<string> exceptions = Enumerable.Empty<string>();
                    if (gridModel.PredictionSource == GridPredictionSource.PersonalDictionaryAndWordList || gridModel.PredictionSource == GridPredictionSource.PersonalDictionarySpellingAndWordList)
                        exceptions = exceptions.Concat(gridModel.WordList.Items.Select(x => x.Text.Text));
                    // Verbs on the grid contribute their temporary form rather than their base
                    // text (see GetWordsOnGrid).
                    if (GridApp.User.Settings.DictionarySettings.IgnoreWordsOnCurrentGrid)
                        exceptions = exceptions.Concat(GetWordsOnGrid(gridModel));
                    if (!GridApp.User.Settings.DictionarySettings.PredictSmallWords)
                        exceptions = exceptions.Concat(TextProcessor.SmallWordList.Keys);
                    // Enumerable.Except yields distinct values, so this step also drops repeated
                    // entries from the exception list gathered so far.
                    if (gridModel.PredictionSource == GridPredictionSource.SpellingAndWordList || gridModel.PredictionSource == GridPredictionSource.PersonalDictionaryAndWordList || gridModel.PredictionSource == GridPredictionSource.PersonalDictionarySpellingAndWordList)
                        exceptions = exceptions.Except(gridModel.WordList.Items.Select(x => x.Text.Text));
                    // With auto-complete on, the typed word itself is removed from the exceptions,
                    // so it can appear among the suggestions.
                    if (AutoCompleteHelper.IsAutoCompleteEnabled(GridViewer))
                        exceptions = exceptions.Except([word]);
                    suggestions = suggestions.Concat(GridViewer.CurrentWorkspacePlugIn.GetSuggestions(maxSuggestions, exceptions, AutoCompleteHelper.IsAutoCompleteEnabled(GridViewer), comparer).Select(x => new PredictionCellContent(x, null, InsertAutoContentType.Word, TextProcessor)));
                }

                // The callback returns a symbol for the expansion only when the grid set shows
                // symbols, and honours the user's censored-symbols setting.
                suggestions = AbbreviationExpansionHelper.AddAbbreviation(suggestions, word, GridViewer.GridSet.Locale.Settings, w =>
                {
                    if (!GridViewer.GridSet.Settings.ShowSymbols)
                        return null;
                    return TextProcessor.PictureSearchService.SearchOne(w, GridApp.User.Settings.SymbolSettings.Censored);
                }, TextProcessor);
                
                suggestions = AutoCompleteHelper.AddCurrentWordIfNecessary(word, suggestions, GridViewer);
            }

			// SpellingAndWordList lists are not capped. For example, with two prediction cells
			// every other source is cut to 5, but a longer matching word list is passed on in
			// full.
			if (gridModel.PredictionSource != GridPredictionSource.SpellingAndWordList)
				suggestions = suggestions.Take(maxSuggestions);

			UpdatePredictions(suggestions.ToList(), PredictionType.WordCompletion, allowRaiseTargetsAvailableEvent);
		}

		private IEnumerable<string> GetWordsOnGrid(Grid grid)
		{
			// Only Word cells that have an insert-text command contribute. Verbs yield their
			// temporary form from TempData, and other words yield their text. Iteration is lazy.
			foreach (var cell in grid.Cells.Where(c => c.Content.ContentType == CellType.Word))
			{
				var command = cell.Content.Commands.FirstOrDefault(c => c.CommandDefinition == InsertTextCommandDefinition.Instance);
				if (command != null)
					yield return GrammarCommandDefinition.GetPartOfSpeech(command.Parameters) == PartOfSpeech.Verb ? GrammarCommandDefinition.GetTempForm(command.TempData) : GrammarCommandDefinition.GetText(command.Parameters).Text;
			}
		}

        /// <summary>
        /// Sizes the candidate list from the number of Prediction auto-content cells: none gives 0,
        /// one gives 5, and n gives 3n−1. For example, 2 cells give 5, 3 give 8 and 4 give 11.
        /// </summary>
        private int GetMaxSuggestions(Grid grid)
		{
			int wordPredictionCells = grid.Cells.Count(c => c != null && c.Content.ContentType == CellType.AutoContent && c.Content.ContentSubType == "Prediction");
			if (wordPredictionCells == 0)
				return 0;
			if (wordPredictionCells == 1)
				return 5;
			return wordPredictionCells * 3 - 1;
		}

		/// <summary>
		/// Leaves the current predictions unchanged when there is no text context. The SoundsLike
		/// type selects phonetic matching in SuggestSpellings, and the list is capped by
		/// GetMaxSuggestions.
		/// </summary>
		internal void PredictSpellings(PredictionType predictionType)
		{
			var insertType = GetCurrentWordFromTextContext(GridViewer.CurrentWorkspacePlugIn?.Context, out var word, out var symbolRun);
			if (!insertType.HasValue)
				return;
			var maxSuggestions = GetMaxSuggestions(GridViewer.Grid.Model.Grid);
			UpdatePredictions(TextProcessor.SuggestSpellings(word, predictionType == PredictionType.SoundsLike, maxSuggestions), insertType.Value, predictionType);
		}

		/// <summary>
		/// Selected text takes priority over the word at the caret. Returns without change when
		/// there is no context.
		/// </summary>
		internal void PredictSymbols()
		{
			var context = GridViewer.CurrentWorkspacePlugIn.Context;
			if (context == null)
				return;
			string word = context.SelectedText;
			if (word == null)
				GetCurrentWordFromTextContext(GridViewer.CurrentWorkspacePlugIn?.Context, out word, out var symbolRun, t => true);
			// Each search hit becomes a text base that pairs the searched word with the found
			// image, inserted as Image.
			UpdatePredictions(TextProcessor.PictureSearchService.Search(word, PredictiveSearch.Default, null).Select(x => DocumentController.CreateTextBase(word, x.Image)), InsertAutoContentType.Image, PredictionType.Symbols);
		}

		internal void PredictConjugations(VerbState verbState)
		{
			var verber = GridViewer.GridSet.Locale.Verber;
            // Passing IsVerb expands the word to its symbol run only when the run's text is itself
            // a verb.
            var insertType = GetCurrentWordFromTextContext(GridViewer.CurrentWorkspacePlugIn?.Context, out var word, out var symbolRun, verber.IsVerb);
            if (!insertType.HasValue)
                return;
            // An Unknown verb part is treated as no state, which turns conjugationsOnly off below.
            if (verbState != null && verbState.VerbPart == VerbPart.Unknown)
                verbState = null;
			PredictConjugations(word, symbolRun?.Symbol, insertType.Value, true, verbState != null, verbState);
		}

		/// <summary>
		/// Publishes the forms of a verb. When the word is null or not a verb, the list is cleared
		/// only when evenIfNotVerb is set; otherwise the previous predictions stay.
		/// </summary>
		internal void PredictConjugations(string word, ISymbol symbol, InsertAutoContentType insertType, bool evenIfNotVerb, bool conjugationsOnly, VerbState verbState = null)
		{
			bool censorSymbols = GridApp.User.Settings.SymbolSettings.Censored;
			var verber = GridViewer.GridSet.Locale.Verber;
            if (word == null || !verber.IsVerb(word.Trim()))
			{
				if (evenIfNotVerb)
					UpdatePredictions(new List<PredictionCellContent>(), PredictionType.Conjugations);
				return;
			}
			// The word is trimmed before lookup, and a fresh VerbState stands in when none is
			// given.
			var conjugations = verber.GetForms(word.Trim(), verbState ?? new VerbState(), conjugationsOnly);
			// Forms with a null conjugate are skipped. A symbol passed in wins for every form;
			// otherwise a symbol is searched only when the form asks for one and symbols are
			// shown.
			UpdatePredictions(conjugations.Where(x => x.Conjugate != null).Select(x => new PredictionCellContent(DocumentController.CreateTextBase(x.Conjugate, symbol ?? ((x.UseSymbol && GridViewer.GridSet.Settings.ShowSymbols) ? TextProcessor.PictureSearchService.SearchOne(x.Conjugate, censorSymbols) : null)), x.Form, insertType, (x.UseSymbol && GridViewer.GridSet.Settings.ShowSymbols) ? TextProcessor : null, GridViewer.GridSet.Settings.ShowSymbols ? x.Symbol : null)).ToList(), PredictionType.Conjugations);
		}

        internal void UpdatePredictions(IEnumerable<TextBase> predictions, InsertAutoContentType insertType, PredictionType predictionType)
        {
            // Wraps plain text bases with no form, using the plug-in's text processor.
            UpdatePredictions(predictions.Select(p => new PredictionCellContent(p, null, insertType, TextProcessor)).ToList(), predictionType);
        }

        /// <summary>
        /// Sink for every prediction list. The order matters: the undo snapshot is taken first,
        /// then the list is published, then the plug-in id, type and per-grid cache are recorded,
        /// and auto-complete is updated last.
        /// </summary>
        private void UpdatePredictions(List<PredictionCellContent> predictions, PredictionType predictionType, bool allowRaiseTargetsAvailableEvent = true)
        {
            // Store for undo

            _lastSuggestedPredictionsForUndo = Tuple.Create(predictionType, predictions);

            // Only WordList and Conjugations lists are flagged as event-only for the source.
            bool eventOnly = predictionType == PredictionType.WordList ||
                             predictionType == PredictionType.Conjugations;
            _predictionAutoContentSource.UpdatePredictions(predictions, eventOnly, allowRaiseTargetsAvailableEvent);

            if (GridViewer.CurrentWorkspacePlugIn != null)
                _currentPlugInId = GridViewer.CurrentWorkspacePlugIn.Definition.ID;
            CurrentPredictionType = predictionType;
            // Caches this grid's list only for PersonalDictionarySpellingAndWordList grids, so
            // that OnGridChanged can restore it later.
            if (GridViewer.Grid?.Model.Grid?.PredictionSource == GridPredictionSource.PersonalDictionarySpellingAndWordList)
				_lastSuggestedPredictions[GridViewer.Grid.Name] = Tuple.Create(predictionType, predictions);

            // Auto-complete uses only the first prediction. An empty list or a disallowed type
            // clears the context to null.
            var canAutoComplete = AutoCompleteHelper.CanAutoComplete(GridViewer, predictionType);
            var firstPrediction = predictions.Select(p => p.Text).FirstOrDefault();
            TextProcessor.AutoCompleteContext = (canAutoComplete && firstPrediction != null)
                ? new AutoCompleteContext(firstPrediction, CapitalisationHelper.GetCapitalisationStatus(GridViewer))
                : null;
            // The indicator key uses the text plus a trailing space. With an empty list no
            // indicator is changed.
            if (firstPrediction != null)
                GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(firstPrediction.AddTrailingSpace()), canAutoComplete ? IndicatorStatus.Active : IndicatorStatus.Inactive);
        }

        /// <summary>
        /// Records the last published predictions under id. Consecutive calls with the same id keep
        /// only the first snapshot.
        /// </summary>
        public void PushUndoState(string id)
        {
            if (_undoStack.Count == 0 || _undoStack.Peek().Item1 != id)
                _undoStack.Push(Tuple.Create(id, _lastSuggestedPredictionsForUndo.Item1, _lastSuggestedPredictionsForUndo.Item2));
        }

        /// <summary>
        /// Pops only when the top entry carries the same id. On a mismatch the method logs and
        /// leaves the stack intact.
        /// </summary>
        public void UndoLastAction(string id)
        {
            if (_undoStack.Count > 0)
            {
                if (_undoStack.Peek().Item1 != id)
                {
                    Logger.Instance.Warn($"PredictionPlugin UndoLastAction: _undoStack has unexpected id {id} indicating that it is out of sync with Controller undo stack");
                    return;
                }
                (string _, var predictionType, var predictions) = _undoStack.Pop();
                // Republishing through UpdatePredictions replaces the undo snapshot but pushes
                // nothing, so repeated undos walk down the stack.
                UpdatePredictions(predictions, predictionType);
            }
        }

        public void ClearUndoStack()
        {
            _undoStack.Clear();
        }

        public IDisposable GetUpdateVerbCellsDisablingToken()
        {
            // Each token comes from the disabling source, whose enabled-change event sets
            // UpdateVerbCells (see the constructor).
            return _disablingUpdateVerbCellsTokenSource.GetDisablingToken();
        }

        public void OnCurrentWorkspaceTextChanged()
        {
            // Uses default arguments, so candidates are rebuilt and the targets-available event is
            // allowed.
            PlatformUtility.RunInBackgroundOnIOS(()=> PredictWordCompletion());
        }

        private static IEnumerable<Command> GetCellCommands(CellViewModelBase cell, CommandDefinition commandDef)
        {
            // Returns an empty sequence when the cell has no command content, so callers can
            // enumerate the result without null checks.
            return cell.Content.CommandsContent?.CommandsForExecute?.Where(c => c.CommandDefinition == commandDef) ?? Enumerable.Empty<Command>();
        }

        /// <summary>
        /// A null argument means the call came from HandleIndicatorStatusChanged rather than from a
        /// grid switch.
        /// </summary>
        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            if (gridChangedEventArgs != null)
                GridViewer.SetIndicatorStatus(CreateRevertWordListIndicatorStateKey(true), IndicatorStatus.Selected);

            // Compares the previous grid's commands with the batch that caused the change.
            var oldCommands = gridChangedEventArgs?.GridViewModel?.Commands;
            var newCommands = gridChangedEventArgs?.CommandExecutionContext?.CommandBatch?.Select(e => e.Command);

            var modification = new PredictionCommandBatchModification(oldCommands, newCommands);
            // When the modification yields actionable commands, each one is run with the original
            // trigger, token and access method. The modification is then attached to the args and
            // predictions are not recomputed.
            if (gridChangedEventArgs?.CommandExecutionContext != null && modification.ActionableCommands.Any())
            {
                var context = gridChangedEventArgs.CommandExecutionContext;
                foreach (var actionableCommand in modification.ActionableCommands)
                {
                    GridViewer.CommandManager.ExecuteCommand(actionableCommand, context.CommandTrigger, GridViewer, context.CancellationToken, context.AccessMethod);
                }
                gridChangedEventArgs.CommandBatchModification = modification;
                return;
            }

            // A different workspace plug-in since the last update means the cached type no longer
            // applies, so word completion is rebuilt from scratch.
            if (_currentPlugInId != GridViewer.CurrentWorkspacePlugIn?.Definition.ID)
            {
                PredictWordCompletion();
                return;
            }

            List<PredictionCellContent> suggestions = null;
            if (GridViewer.Grid?.Model.Grid?.PredictionSource == GridPredictionSource.PersonalDictionarySpellingAndWordList)
            {
                // Indicator-driven refreshes leave these grids untouched.
                if (gridChangedEventArgs == null)
                {
                    return;
                }

                // Restores the cached type and list for this grid. Without an entry, suggestions
                // stays null and the current type is recomputed.
                if (_lastSuggestedPredictions.TryGetValue(GridViewer.Grid.Name, out var tuple))
                {
                    (CurrentPredictionType, suggestions) = tuple;
                }
            }

            switch (CurrentPredictionType)
            {
                case PredictionType.Conjugations:
                    // Re-run with no verb state, so every form is offered.
                    PredictConjugations(null);
                    break;
                case PredictionType.SpelledLike:
                case PredictionType.SoundsLike:
                    PredictSpellings(CurrentPredictionType);
                    break;
                case PredictionType.Symbols:
                    PredictSymbols();
                    break;
                case PredictionType.WordCompletion:
                case PredictionType.WordList:
                    // Refreshes after a grid change do not raise the targets-available event.
                    PredictWordCompletion(suggestions, allowRaiseTargetsAvailableEvent: false);
                    break;
            }
        }

        /// <summary>
        /// Returns the insert type and outputs the word to predict from. A non-empty current word
        /// gives Word; otherwise the last word before the caret is taken from the preceding text
        /// and trimmed, giving Text.
        /// </summary>
        public static InsertAutoContentType? GetCurrentWordFromTextContext(TextContext textContext, out string word, out SymbolRun symbolRun, Func<string, bool> expandToSymbolRun = null)
        {
            if (textContext == null)
            {
                word = null;
                symbolRun = null;
                return null;
            }

            InsertAutoContentType insertType;
            if (!string.IsNullOrEmpty(textContext.CurrentWord))
            {
                word = textContext.CurrentWord;
                symbolRun = textContext.CurrentSymbolRun;
                insertType = InsertAutoContentType.Word;
            }
            else
            {
                var previousWords = textContext.PreviousWords;
                // Searches leftward from the end of the preceding text for a word break; the
                // substring from that break to the end is the last word.
                var previousWordBreak = BreakFinder.GetNextBreak(previousWords, previousWords.Length, Direction.Left, MoveInsertionPointUnit.Word);
                word = textContext.PreviousWords.Substring(previousWordBreak, previousWords.Length - previousWordBreak).Trim();
                // Uses the last preceding symbol run with visible text.
                symbolRun = textContext.PreviousSymbolRuns.LastOrDefault(s => !string.IsNullOrWhiteSpace(s.Text));
                insertType = InsertAutoContentType.Text;
            }
            // Example: for current word "ice" inside a run "ice cream", if the predicate accepts
            // "ice cream", the word becomes "ice cream" and Word becomes WordAndImage.
            if (symbolRun != null && symbolRun.Text != word && expandToSymbolRun != null && expandToSymbolRun(symbolRun.Text))
            {
                word = symbolRun.Text;
                insertType = insertType == InsertAutoContentType.Word ? InsertAutoContentType.WordAndImage : InsertAutoContentType.TextAndImage;
            }
            return insertType;
        }

        /// <summary>
        /// Adds the item built from unit to the current word list, at a pending position, at an
        /// index or at the end.
        /// </summary>
        internal void AddToWordList(CommandExecutionContext context, ToggleAction toggleAction, AddToAutoContentLocation location, int index, AddToWordListAction action, AddToWordListUnit unit)
        {
            var wordListAutoContentSource = GetCurrentWordListAutoContentSource();
            // Any sorting other than None overrides the requested location with End.
            if (wordListAutoContentSource != null && wordListAutoContentSource.WordList != null && wordListAutoContentSource.WordList.Sorting != WordListSorting.None)
                location = AddToAutoContentLocation.End;
            switch (location)
            {
                case AddToAutoContentLocation.Pending:
                    // Pending only stores the action and item and toggles the insert and delete
                    // indicators; InsertWordListItem does the insertion later.
                    CurrentInsertWordListItemAction = action;
                    CurrentInsertWordListItem = CreateWordListItem(context, unit);
                    IndicatorCommandHelper.ToggleInsert(toggleAction, GridViewer, WordListAutoContentSource.CreateToggleInsertIndicatorStateKey(), InsertWordAutoContentCommandDefinition.Instance, WordListAutoContentSource.CreateToggleDeleteIndicatorStateKey(), DeleteWordAutoContentCommandDefinition.Instance);
                    wordListAutoContentSource?.RaiseAutoContentChanged(false, true);
                    break;
                case AddToAutoContentLocation.Index:
                    // Index checks the requested action, while End below always checks Add. An
                    // empty or whitespace item adds nothing.
                    if (wordListAutoContentSource == null || !wordListAutoContentSource.CanAddWordListItem(action))
                        return;
                    var wordListItemAtIndex = CreateWordListItem(context, unit);
                    if (wordListItemAtIndex != null)
                    {
                        EnableModification(wordListAutoContentSource);
                        wordListAutoContentSource.AddWordListItem(index, wordListItemAtIndex, action);
                    }
                    break;
                case AddToAutoContentLocation.End:
                    if (wordListAutoContentSource == null || !wordListAutoContentSource.CanAddWordListItem(AddToWordListAction.Add))
                        return;
                    var wordListItem = CreateWordListItem(context, unit);
                    if (wordListItem != null)
                    {
                        EnableModification(wordListAutoContentSource);
                        wordListAutoContentSource.AddToEndOfWordList(wordListItem);
                        // Scrolls the word list so the appended item is visible.
                        wordListAutoContentSource.EnsureVisible(wordListItem);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(location));
            }
        }

        /// <summary>
        /// Builds a word list item from the button caption, the clipboard or the selected text.
        /// Returns null when the text is null or only whitespace.
        /// </summary>
        private WordListItem CreateWordListItem(CommandExecutionContext context, AddToWordListUnit unit)
        {
            TextBase text = null;

            switch (unit)
            {
                case AddToWordListUnit.ButtonText:
                    // Only a cell view model trigger yields text; any other trigger leaves text
                    // null.
                    if (context.CommandTrigger is CellViewModel cellViewModel)
                    {
                        if (cellViewModel.Content.IsWordListCellContent(true))
                        {
                            // is auto content that is used to populate word cells
                            var wordListCellContent = (((cellViewModel.Content.CaptionAndImageContent as CellAutoContentCaptionAndImageContentViewModel)?.Content) as WordListCellContent);
                            // Word-list cells take their image from the word list content behind
                            // the caption. Other cells use the symbol of the cell's own image.
                            text = DocumentController.CreateTextBase(cellViewModel.Content.CaptionAndImageContent.Caption, wordListCellContent?.Image);
                            break;
                        }
                        text = DocumentController.CreateTextBase(cellViewModel.Content.CaptionAndImageContent.Caption, cellViewModel.Content.CaptionAndImageContent.Model?.Image.GetSymbol());
                    }
                    break;
                case AddToWordListUnit.Clipboard:
                    // The paste preview may be a text base or a string; any other kind leaves text
                    // null.
                    var item = Controller.PastePreview(new TextStyle(), TextAlignment.Left);
                    if (item is TextBase)
                        text = item as TextBase;
                    else if (item is string)
                        text = DocumentController.CreateTextBase(item as string);
                    break;
                default: // selected text
                    text = GridViewer.CurrentWorkspacePlugIn.CloneSelectedText(unit);
                    break;
            }

            if (text == null || text.Text.Trim() == string.Empty)
                return null;

            var wordListItem = new WordListItem(text);
            // Part of speech is reset to None. A best-match symbol is attached only when the grid
            // set shows symbols.
            wordListItem.PartOfSpeech = PartOfSpeech.None;
            if (GridViewer.GridSet.Settings.ShowSymbols)
                wordListItem.Image.SetFromSymbol(wordListItem.Text.GetBestSymbol(GridViewer.GridSet.TextProcessor.Predictor));
            return wordListItem;
        }

        /// <summary>
        /// Applies the pending item from AddToWordList at index. The insert indicator is switched
        /// off before anything changes.
        /// </summary>
        internal void InsertWordListItem(int index, AddToWordListAction action)
        {
            var wordListAutoContentSource = GetCurrentWordListAutoContentSource();
            if (wordListAutoContentSource == null || !wordListAutoContentSource.CanAddWordListItem(action))
                return;
            var wordListItem = CurrentInsertWordListItem;
            IndicatorCommandHelper.Insert(GridViewer, WordListAutoContentSource.CreateToggleInsertIndicatorStateKey(), InsertWordAutoContentCommandDefinition.Instance);
            // With no pending item, only the word list cells are refreshed.
            if (wordListItem == null)
            {
                wordListAutoContentSource.RaiseAutoContentChanged(false, true);
                return;
            }

            EnableModification(wordListAutoContentSource);
            if (action == AddToWordListAction.Add)
            {
                wordListAutoContentSource.WordList.Items.Insert(index, wordListItem);
            }
            else
            {
                // Replace overwrites the item at index, or appends when index is at or past the
                // end.
                if (index < wordListAutoContentSource.WordList.Items.Count)
                    wordListAutoContentSource.WordList.Items[index] = wordListItem;
                else
                    wordListAutoContentSource.WordList.Items.Add(wordListItem);
            }
        }

        /// <summary>
        /// Pending toggles the delete indicator and refreshes; Index removes through the source.
        /// Any other location throws.
        /// </summary>
        internal void DeleteFromWordList(ToggleAction toggleAction, DeleteFromWordListLocation location, int? index = null)
        {
            var wordListAutoContentSource = GetCurrentWordListAutoContentSource();
            switch (location)
            {
                case DeleteFromWordListLocation.Pending:
                    IndicatorCommandHelper.ToggleDelete(toggleAction, GridViewer, WordListAutoContentSource.CreateToggleInsertIndicatorStateKey(), InsertWordAutoContentCommandDefinition.Instance, WordListAutoContentSource.CreateToggleDeleteIndicatorStateKey(), DeleteWordAutoContentCommandDefinition.Instance);
                    wordListAutoContentSource?.RaiseAutoContentChanged(false, true);
                    break;
                case DeleteFromWordListLocation.Index:
                    if (wordListAutoContentSource == null)
                        return;
                    EnableModification(wordListAutoContentSource);
                    wordListAutoContentSource.DeleteWordListItem(index);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(location));
            }
        }

        /// <summary>
        /// Removes directly from the list after switching off the delete indicator. RemoveAt throws
        /// ArgumentOutOfRangeException for an index outside the list.
        /// </summary>
        internal void DeleteWordListItem(int index)
        {
            var wordListAutoContentSource = GetCurrentWordListAutoContentSource();
            if (wordListAutoContentSource == null)
                return;
            IndicatorCommandHelper.Delete(GridViewer, WordListAutoContentSource.CreateToggleDeleteIndicatorStateKey(), DeleteWordAutoContentCommandDefinition.Instance);
            EnableModification(wordListAutoContentSource);
            wordListAutoContentSource.WordList.Items.RemoveAt(index);
        }

        /// <summary>
        /// Editing the grid's own word list gives the grid a new GUID. Editing any other list sets
        /// the grid's access mode to Activate. Both paths mark the grid set dirty.
        /// </summary>
        private void EnableModification(WordListAutoContentSource wordList)
        {
            if (wordList.WordList == GridViewer.Grid.Model.Grid.WordList)
                GridViewer.Grid.Model.Grid.GenerateGuid();
            else
                GridViewer.Grid.Model.Grid.EnableAccessMode(AccessMode.Activate);
            EnableModification();
        }

        /// <summary>
        /// Dirty flag, set by EnableModification and cleared only after SaveGridSet succeeds.
        /// </summary>
        private bool _gridSetModified;
        internal void EnableModification()
        {
            _gridSetModified = true;
        }

        public void SaveGridSet()
        {
            if (_gridSetModified)
            {
                // If saving throws, the exception is swallowed and the flag stays set, so the next
                // call tries again.
                try
                {
                    GridSetPersister.SaveGridSet(GridViewer.GridSet, null);
                    _gridSetModified = false;
                }
                catch
                {
                }
            }
        }

        public void GenerateSpinnakerSuggestions()
        {
            // Returns without change when the Spinnaker feature flag is off.
            if (!GridFeatures.IsEnabled(FeatureFlags.Spinnaker))
                return;

            // Null when there is no current workspace plug-in, which returns below along with
            // empty or whitespace text.
            var sentence = GridViewer.CurrentWorkspacePlugIn?.Context.Text.Text;
            if (string.IsNullOrWhiteSpace(sentence))
                return;
            var suggestionService = ServiceContainer.GlobalInstance.GetService<ISpinnakerSuggestionService>();
            // Asks for at most five suggestions for the whole workspace text.
            var suggestions = suggestionService.GetSpinnakerSuggestions(sentence, 5).ToList();
            
            var showSymbols = GridViewer.GridSet.Settings.ShowSymbols;
            // A symbol finder is created only when the grid set shows symbols; otherwise each cell
            // content gets a null symbol.
            var symbolFinder = showSymbols ? new SymbolFinder(GridViewer.GridSet) : null;
            var cellContents = suggestions.Select(s => new CellContent(s, symbolFinder?.FindSymbol(s))).ToList();
            _spinnakerAutoContentSource.UpdateSuggestions(cellContents, true);
        }
    }
}
