/*
 * Supplies the chat-history auto-content cells. On each text change it asks the user's phrase
 * repository, on a background task, for suggestions matching the current workspace text context,
 * rebuilds the cell list, and raises AutoContentChanged. Spoken text is stored as phrases on a
 * separate task, with a location when the phrase location setting is on. The delete toggle
 * indicator switches every cell's command between inserting the phrase and deleting it by phrase
 * id. Each new suggestion request cancels the previous task and waits for it before starting
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Grids.Storage.PlugIns.Chat.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.Controller;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.Phrases;



namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{

    internal class ChatHistoryAutoContentSource : AutoContentSource
    {
        private readonly IGridViewer _gridViewer;
        /// <summary>
        /// Guards swapping the cancellation source and the task, so a new request never starts
        /// while the previous one is still being cancelled.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Null while a suggestion task is pending, and empty when the chat workspace or history
        /// cell is absent. GetItems turns null into an empty sequence.
        /// </summary>
        private List<CellContentBase> _items;
        /// <summary>
        /// A non-null value means a task was started and may still be running, so OnTextTyped must
        /// cancel it and wait before starting another.
        /// </summary>
        private CancellationTokenSource _getSuggestionsTaskCancellationSource;
        private Task _getSuggestionsTask;

        public static CellContentBase CreateSampleContent(int index)
        {
            // For index 3 this gives the translated "Chat history {0}" caption with 3 substituted,
            // shown with the history symbol.
            return new CellContent(string.Format(Translation.StringTranslator.T("Chat history {0}", "Auto Content", null, null), index), new LibrarySymbol("[GRID3X]history.wmf"));
        }

        /// <summary>
        /// Evaluated on every access. When StorePhraseLocationData is on, it fetches the global
        /// service and calls StartService again. Otherwise it returns a new NullLocationService,
        /// whose marker is empty.
        /// </summary>
        private IGeoLocationService GeoLocationService => GridApp.User.Settings.DictionarySettings.StorePhraseLocationData ? StartLocationService() : new NullLocationService();

        private static IGeoLocationService StartLocationService()
        {
            var geoLocationService = ServiceContainer.GlobalInstance.GetService<IGeoLocationService>();
            
            geoLocationService.StartService();

            return geoLocationService;
        }

        public override AutoContentInfoDefinitionBase CellInfo => HistoryAutoContentInfo.Instance;

        /// <summary>
        /// There is never a last-page item.
        /// </summary>
        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;

            return _items ?? Enumerable.Empty<CellContentBase>();
        }

        private IPhraseRepository PhraseRepository => GridApp.GetUserPhraseRepository(_gridViewer.GridSet.Locale as Locale);

        /// <summary>
        /// Delete mode counts as on only when a viewer exists and it reports a nonzero indicator
        /// status for the delete toggle.
        /// </summary>
        private bool IsToggleDeleteActive => _gridViewer != null && _gridViewer.GetIndicatorStatus(DeleteFromHistoryToggleCommandDefinition.Instance) != 0;

        public ChatHistoryAutoContentSource(IGridViewer gridViewer)
        {
            _gridViewer = gridViewer;
            _items = new List<CellContentBase>();

            // Runs the first query right away, replacing the empty list set just before.
            OnTextTyped();
        }

        /// <summary>
        /// User commands are not executed while delete mode is on.
        /// </summary>
        public override bool ShouldExecuteUserCommands => !IsToggleDeleteActive;

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            // Cells that are not chat-history content get no commands.
            if (!(cellContent is ChatHistoryCellContent phraseContent))
                yield break;

            // If toggle is ON, returns DeleteHistoryAutoContentCommandDefinition.
            // Else, returns InsertAutoContentCommandDefinition.
            if (IsToggleDeleteActive)
            {
                // + DELETE
                var deleteCommand = new Command(DeleteHistoryAutoContentCommandDefinition.Instance);
                // Stores the phrase id rather than the cell's position, because deletion goes to
                // the repository by that id.
                DeleteHistoryAutoContentCommandDefinition.SetItemIndex(deleteCommand.Parameters, phraseContent.PhraseId);
                yield return deleteCommand;
            }
            else
            {
                // + INSERT
                var command = new Command(InsertAutoContentCommandDefinition.Instance);
                // Inserts the phrase content, which ChatHistoryCellContent builds with a trailing
                // space.
                GrammarCommandDefinition.SetText(command.Parameters, phraseContent.PhraseContent);
                InsertAutoContentCommandDefinition.SetAutoContentSource(command.Parameters, UtteranceCommandType.ChatHistory);
                InsertAutoContentCommandDefinition.SetInsertTextType(command.Parameters, InsertAutoContentType.AutoContent);
                yield return command;
            }


        }

        public override bool AlwaysVisible => true;

        internal void OnTextTyped(bool allowRaiseTargetsAvailableEvent = true)
        {
            lock (_lockObject)
            {
                // Cancel only signals the token. Wait blocks this thread until the old task body
                // finishes, so its late writes to _items happen before the new request resets
                // them.
                if (_getSuggestionsTaskCancellationSource != null)
                {
                    _getSuggestionsTaskCancellationSource.Cancel();
                    _getSuggestionsTask.Wait();
                    _getSuggestionsTaskCancellationSource = null;
                }
            }

            lock (_lockObject)
            {
                // The grid must hold at least one auto-content cell of subtype "Chat.History".
                var hasChatWorkspace = _gridViewer.Grid != null && _gridViewer.Grid.Cells.Any(c =>
                    c.Content.CellType == CellType.AutoContent &&
                    c.Content.CellSubType == "Chat.History");
                var textContext = _gridViewer.CurrentWorkspacePlugIn?.Context;
                // If the current workspace plug-in is not "Chat", the grid has no history cell, or
                // there is no text context, the list is set to empty and no task starts.
                if (_gridViewer.CurrentWorkspacePlugIn?.Definition.ID != "Chat" || !hasChatWorkspace || textContext == null)
                {
                    _items = new List<CellContentBase>();
                    return;
                }

                // Null marks the results as pending, so GetItems returns nothing until the task
                // assigns the list.
                _items = null;

                _getSuggestionsTaskCancellationSource = new CancellationTokenSource();
                var token = _getSuggestionsTaskCancellationSource.Token;

                _getSuggestionsTask = new Task(t =>
                {
                    try
                    {
                        // The token lets the repository abandon the query when a newer request
                        // cancels it. The list is assigned only if the query completes.
                        _items =
                            PhraseRepository.GetSuggestions(textContext, GeoLocationService.GetCurrentLocation(),
                                    _gridViewer.GridSet.TextProcessor.Predictor, 999, token)
                                .Select(x => new ChatHistoryCellContent(x, _gridViewer.GridSet)).Cast<CellContentBase>().ToList();
                        // Raised from the background thread. allowRaiseTargetsAvailableEvent is
                        // false when the refresh comes from a grid change.
                        RaiseAutoContentChanged(true, allowRaiseTargetsAvailableEvent: allowRaiseTargetsAvailableEvent);
                    }
                    catch (OperationCanceledException)
                    {
                        // Do nothing - we've requested the task be cancelled.
                    }
                    catch (Exception e)
                    {
                        // Other failures are only logged. _items stays null, so the cells show
                        // empty.
                        Logger.Instance.WarnFormat("Failed to generate phrase suggestions: {0}", e);
                    }
                }, _getSuggestionsTaskCancellationSource);
                _getSuggestionsTask.Start();
            }
        }

        internal void OnTextSpoken(TextBase text)
        {
            // Needs text clone because the source document could be modified, as in the case of AutoLexicon.
            var textClone = text.Clone();

            // Runs without being awaited. The location is passed as a delegate, so it is read only
            // if the repository calls it. Failures are only logged through the OnlyOnFaulted
            // continuation.
            Task.Factory.StartNew(() => PhraseRepository.FindOrCreatePhrases(textClone, DateTime.UtcNow, () => GeoLocationService.GetCurrentLocation()))
                .ContinueWith(t =>
                {
                    Logger.Instance.Error($"ChatHistory FindOrCreatePhrases failed {t.Exception}");
                }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public override void OnGridChanged(Grid grid)
        {
            // A grid change re-runs the query without allowing the targets-available event.
            OnTextTyped(false);
        }

        internal void RemovePhraseAt(int index)
        {
            // The argument is a phrase id taken from PhraseId, not a list index.
            PhraseRepository.DeletePhrase(index);
        }
    }
}
