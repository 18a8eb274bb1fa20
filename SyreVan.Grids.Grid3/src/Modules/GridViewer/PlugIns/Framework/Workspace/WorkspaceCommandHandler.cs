/*
 * Turns grid commands into edits of a text workspace: it registers one handler per command, and
 * each handler reads the command's parameters and calls a small set of abstract editing operations
 * that derived workspace handlers supply. The shared helpers sit on top of those operations:
 * InsertText, ReplaceCurrentWord, DeleteWord, DeleteSpace and InsertPunctuation. Most text goes
 * through InsertText, which buffers consecutive combinable insertions from one command batch in
 * _pendingText and writes them as one document after applying the shift key. Grammar, prediction
 * and capitalisation helpers are told after text is typed, so later suggestions match the new
 * text. FindWord searches the grid set for the selected or current word and navigates to the first
 * fully visible match on a background task, then clears the selection it made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.NoWorkspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Clock;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Registers every workspace command in its constructor and implements the editing commands
    /// only in terms of the abstract operations below, so a derived handler decides how text is
    /// actually stored and shown.
    /// </summary>
    public abstract class WorkspaceCommandHandler<TD, TP> : PlugInCommandHandlerBase<TD, TP>
        where TD : IPlugInDefinition
        where TP : IPlugIn
    {
        /// <summary>
        /// Holds each command definition passed through WithNoUndo during construction; it is
        /// protected so derived handlers can read it or add their own entries.
        /// </summary>
        protected readonly List<CommandDefinition> UndoCommandBlacklist = new List<CommandDefinition>();

        /// <summary>
        /// May return null; every helper that calls it returns early without editing in that case.
        /// </summary>
        protected abstract TextContext GetTextContext(CommandExecutionContext context);

        /// <summary>
        /// Receives text that InsertText has already batched and adjusted for the shift key, so
        /// implementations should not apply the shift key again.
        /// </summary>
        protected abstract void InsertTextImplementation(TextBase text, CommandExecutionContext context);

        protected abstract void Clear(CommandExecutionContext context);

        protected abstract void SelectNone(CommandExecutionContext context);

        /// <summary>
        /// Deletes count characters on the given side of the insertion point; ReplaceCurrentWord
        /// relies on a forward delete and a backward delete being independent, so the first must
        /// not move the caret.
        /// </summary>
        protected abstract void DeleteCharacters(CommandExecutionContext context, Direction direction, int count);

        protected abstract void MoveInsertionPoint(CommandExecutionContext context, MoveInsertionPointUnit moveUnit,
            Direction direction, bool select);

        protected abstract void SelectAll(CommandExecutionContext context);

        protected abstract void CopyToClipboard(CommandExecutionContext context);

        protected abstract void PasteFromClipboard(CommandExecutionContext context);

        /// <summary>
        /// canUseSecondScreen comes from the plug-in's CanUseSecondScreen flag, read fresh on every
        /// Speak command.
        /// </summary>
        protected abstract void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret,
            bool canUseSecondScreen);

        /// <summary>
        /// Binds each command definition to a handler and to the thread it runs on; most editing
        /// runs on the calling thread, while moves to document or line boundaries, the select
        /// toggle, select all and the time and date commands run on the UI thread.
        /// </summary>
        public WorkspaceCommandHandler(TD plugInDefinition) : base(plugInDefinition)
        {
            // Plain text insertion always uses MatchCase, so InsertTextCommandAction sends it to
            // InsertText rather than replacing the current word.
            AddCommandImplementation(InsertTextCommandDefinition.Instance, InvokeOn.CallingThread,
                context => InsertTextCommandAction(context, GrammarCommandDefinition.GetText(context.Command.Parameters),
                    InsertAutoContentType.MatchCase));

            // Only fires when the trigger is a cell view model; a command raised by anything else
            // does nothing.
            AddCommandImplementation(InsertCellTextCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                if (context.CommandTrigger is CellViewModel cellViewModel)
                {
                    // Builds the inserted text from the cell caption and the symbol of the cell's
                    // image, so the symbol travels with the word.
                    var text = DocumentController.CreateTextBase(cellViewModel.Content.CaptionAndImageContent.Caption,
                        cellViewModel.Content.CaptionAndImageContent.Model.Image.GetSymbol());

                    // Whitespace-only captions are skipped, and the grammar helper is notified
                    // only when InsertText reports the text was written rather than held back for
                    // batching.
                    if (text.Text.Trim() != string.Empty && InsertText(TextUtility.AddTrailingSpace(text), context))
                    {
                        GrammarHelper.TextTyped(context.GridViewer);
                    }
                }
            });

            AddCommandImplementation(InsertLetterCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                // Letters are re-cased from the viewer's capitalisation status using the grid set
                // culture's TextInfo, so for example "a" becomes "A" when the status calls for
                // capitals.
                string character = InsertCharacterCommandDefinition.GetCharacter(context.Command.Parameters);

                if (!string.IsNullOrEmpty(character))
                {
                    character = CapitalisationHelper.SetCase(character,
                        CapitalisationHelper.GetCapitalisationStatus(context.GridViewer),
                        context.GridViewer.GridSet.CultureInfo.TextInfo);

                    if (InsertText(DocumentController.CreateTextBase(character), context))
                    {
                        GrammarHelper.TextTyped(context.GridViewer);
                    }
                }
            });

            // Numbers skip the capitalisation step that letters go through but are otherwise
            // inserted the same way.
            AddCommandImplementation(InsertNumberCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                string character = InsertCharacterCommandDefinition.GetCharacter(context.Command.Parameters);

                if (!string.IsNullOrEmpty(character) && InsertText(DocumentController.CreateTextBase(character), context))
                {
                    GrammarHelper.TextTyped(context.GridViewer);
                }
            });

            AddCommandImplementation(InsertPunctuationCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                string character = InsertCharacterCommandDefinition.GetCharacter(context.Command.Parameters);

                if (!string.IsNullOrEmpty(character))
                {
                    // This is a substring test, so a single character from this set (or a run such
                    // as "!?") takes the punctuation path that removes the preceding space;
                    // anything else is inserted as typed.
                    if (".,:;!?".Contains(character))
                    {
                        InsertPunctuation(character, context);
                    }
                    else
                    {
                        InsertText(DocumentController.CreateTextBase(character), context);
                    }

                    // Unlike the other insert commands, the grammar helper is notified here
                    // whether or not InsertText wrote the text straight away.
                    GrammarHelper.TextTyped(context.GridViewer);
                }
            });

            // Space and Enter are combinable insertions, so in a batch they may be held in
            // _pendingText and InsertText then returns false.
            AddCommandImplementation(InsertSpaceCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                if (InsertText(DocumentController.CreateTextBase(" "), context))
                {
                    GrammarHelper.TextTyped(context.GridViewer);
                }
            });

            AddCommandImplementation(InsertEnterCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                if (InsertText(DocumentController.CreateTextBase("\n"), context))
                {
                    GrammarHelper.TextTyped(context.GridViewer);
                }
            });

            AddCommandImplementation(InsertAutoContentCommandDefinition.Instance, InvokeOn.CallingThread,
                InsertAutoContent);

            AddCommandImplementation(TypeRandomPhraseCommandDefinition.Instance, InvokeOn.CallingThread,
                TypeRandomPhrase);

            // Replaces the current word with a verb form computed by the grammar helper and then
            // asks prediction for conjugations of that verb.
            AddCommandImplementation(VerbMorphologyCommandDefinition.Instance, InvokeOn.CallingThread,
                (TP plugIn, CommandExecutionContext context, ParameterDictionary parameters) =>
                {
                    var verb = GrammarHelper.ModifyVerb(context.GridViewer.GridSet.Locale,
                        context.GridViewer.CurrentWorkspacePlugIn,
                        parameters, out var symbolRun, out var insertAutoContentType);

                    // An empty result means no form could be produced, so the text is left
                    // unchanged.
                    if (string.IsNullOrEmpty(verb))
                    {
                        return;
                    }

                    var symbol = symbolRun?.Symbol;

                    // The retain-capitalisation variants first delete back to the start of the
                    // word, and ReplaceCurrentWord then removes whatever remains after the caret.
                    if (insertAutoContentType == InsertAutoContentType.ReplaceWordRetainCapitalisation ||
                        insertAutoContentType == InsertAutoContentType.ReplaceWordRetainCapitalisationAndSymbol)
                    {
                        DeleteWord(context, false);
                    }

                    // The retain-symbol variants replace the whole symbol run under the caret
                    // instead of just the word.
                    bool replaceSymbolRun = insertAutoContentType == InsertAutoContentType.ReplaceWordRetainSymbol ||
                                            insertAutoContentType ==
                                            InsertAutoContentType.ReplaceWordRetainCapitalisationAndSymbol;

                    // A trailing space is appended, and the symbol of the old run is kept when
                    // there was one.
                    ReplaceCurrentWord(DocumentController.CreateTextBase(verb + " ", symbol), context, replaceSymbolRun);
                    GrammarHelper.VerbTyped(context.GridViewer, verb, false);

                    // insertAutoContentType is nullable here and is unwrapped with Value, so
                    // ModifyVerb must have set it whenever it returned a non-empty verb.
                    context.GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>()
                        .PredictConjugations(verb, symbol, insertAutoContentType.Value, false, false);
                });

            // Speak is excluded from undo through WithNoUndo, as are copy, select text, select
            // all, the dictionary commands and FindWord.
            AddCommandImplementation(WithNoUndo(SpeakCommandDefinition.Instance), InvokeOn.CallingThread,
                context => Speak(context, SpeakCommandDefinition.GetUnit(context.Command.Parameters),
                    SpeakCommandDefinition.GetMoveCaret(context.Command.Parameters),
                    GetPlugIn(context).CanUseSecondScreen));

            // Clearing also clears the secondary display when the plug-in may use it, then resets
            // verb state so grammar suggestions start afresh.
            AddCommandImplementation(ClearCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                if (GetPlugIn(context).CanUseSecondScreen)
                {
                    ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>().Clear(false);
                }

                Clear(context);
                GrammarHelper.TextTyped(context.GridViewer);
                GrammarHelper.InitializeVerbState();
            });

            AddCommandImplementation(WithNoUndo(CopyToClipboardCommandDefinition.Instance), InvokeOn.CallingThread,
                CopyToClipboard);

            AddCommandImplementation(PasteFromClipboardCommandDefinition.Instance, InvokeOn.CallingThread,
                PasteFromClipboard);

            // Deleting a word from a command allows automatic capitalisation, while the internal
            // replace paths pass false.
            AddCommandImplementation(DeleteWordCommandDefinition.Instance, InvokeOn.CallingThread,
                context => DeleteWord(context, true));

            // Removes a single space before the caret, and only if the character there is a space.
            AddCommandImplementation(DeleteSpaceCommandDefinition.Instance, InvokeOn.CallingThread,
                context => DeleteSpace(context, Direction.Backward));

            AddCommandImplementation(DeleteLetterCommandDefinition.Instance, InvokeOn.CallingThread,
                context => DeleteCharacters(context, Direction.Backward, 1));

            // Every move command passes the current select toggle, so moves extend the selection
            // while the toggle is on.
            AddCommandImplementation(MovePreviousLetterCommandDefinition.Instance, InvokeOn.CallingThread,
                context => MoveInsertionPoint(context, MoveInsertionPointUnit.Character, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveNextLetterCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Character, Direction.Forward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MovePreviousWordCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Word, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveNextWordCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Word, Direction.Forward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MovePreviousLineCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Line, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveNextLineCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Line, Direction.Forward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MovePreviousSentenceCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Sentence, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveNextSentenceCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Sentence, Direction.Forward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MovePreviousParagraphCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Paragraph, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveNextParagraphCommandDefinition.Instance, InvokeOn.CallingThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Paragraph, Direction.Forward,
                    GetIsSelectEnabled(context)));

            // Document and line boundary moves are the only moves dispatched on the UI thread.
            AddCommandImplementation(MoveStartCommandDefinition.Instance, InvokeOn.UIThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Document, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveEndCommandDefinition.Instance, InvokeOn.UIThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.Document, Direction.Forward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveLineStartCommandDefinition.Instance, InvokeOn.UIThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.LineBoundary, Direction.Backward,
                    GetIsSelectEnabled(context)));

            AddCommandImplementation(MoveLineEndCommandDefinition.Instance, InvokeOn.UIThread, context =>
                MoveInsertionPoint(context, MoveInsertionPointUnit.LineBoundary, Direction.Forward,
                    GetIsSelectEnabled(context)));

            // The select toggle is stored as a viewer indicator; UpdateToggle reads it, works out
            // the new value from the toggle action parameter and writes it back.
            AddCommandImplementation(WithNoUndo(SelectTextCommandDefinition.Instance), InvokeOn.UIThread,
                (TP plugIn, CommandExecutionContext context, ParameterDictionary parameters) =>
                    ToggleCommandUtility.UpdateToggle(() => GetIsSelectEnabled(context),
                        v => SetIsSelectEnabled(context, v), ToggleCommandDefinition.GetToggleActionType(parameters)));

            AddCommandImplementation(WithNoUndo(SelectAllCommandDefinition.Instance), InvokeOn.UIThread, SelectAll);

            // The first lambda parameter is the plug-in instance, despite its name; both
            // dictionary commands only call SetSpelling with true or false.
            AddCommandImplementation(WithNoUndo(AddToDictionaryCommandDefinition.Instance), InvokeOn.CallingThread,
                (TP command, CommandExecutionContext context, ParameterDictionary parameters) =>
                    SetSpelling(context, true));

            AddCommandImplementation(WithNoUndo(RemoveFromDictionaryCommandDefinition.Instance), InvokeOn.CallingThread,
                (TP command, CommandExecutionContext context, ParameterDictionary parameters) =>
                    SetSpelling(context, false));

            AddCommandImplementation(WriteTimeCommandDefinition.Instance, InvokeOn.UIThread,
                (TP plugIn, CommandExecutionContext context, ParameterDictionary parameters) =>
                {
                    // The time is formatted with the digital clock pattern of the grid set
                    // culture, and a trailing space is added like cell text.
                    var dtf = context.GridViewer.GridSet.CultureInfo.GetDigitalClockFormatString();

                    InsertText(TextUtility.AddTrailingSpace(TextBase.FromString(DateTime.Now.ToString(dtf))), context);
                });

            AddCommandImplementation(WriteDateCommandDefinition.Instance, InvokeOn.UIThread,
                (TP plugIn, CommandExecutionContext context, ParameterDictionary parameters) =>
                {
                    // The date pattern comes from the command's date format type and is applied
                    // with the grid set culture's DateTimeFormat, so month and day names follow
                    // the grid set language.
                    var format = DateFormat.GetFormat(DateCommandDefinitionBase.GetDateFormatType(parameters));
                    var text = DateTime.Now.ToString(format, context.GridViewer.GridSet.CultureInfo.DateTimeFormat);

                    InsertText(TextUtility.AddTrailingSpace(TextBase.FromString(text)), context);
                });

            // Finds the cell whose caption matches the selected or current word and navigates the
            // grids to it.
            AddCommandImplementation(WithNoUndo(FindWordCommandDefinition.Instance), InvokeOn.CallingThread,
                (TP plugIn, CommandExecutionContext context, ParameterDictionary parameters) =>
                {
                    if (context.CommandBatch.Any(x => x.Command.CommandDefinition.IsJumpCommand))
                    {
                        // Do not execute the FindWord command if any other jump commands are planned, always
                        // prioritise jump commands.
                        return;
                    }

                    // Selected text wins; the fallback below only runs when nothing is selected.
                    string textToFind = context.GridViewer.CurrentWorkspacePlugIn.Context.SelectedText;

                    // With no selection, the caret is moved to the line end, the current word is
                    // read, and the word before the caret is then selected so the searched text is
                    // highlighted.
                    if (string.IsNullOrEmpty(textToFind))
                    {
                        // no text selected
                        ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                                MoveInsertionPoint(context, MoveInsertionPointUnit.LineBoundary, Direction.Forward,
                                    false), true, InvokePriority.Normal);

                        PredictionPlugIn.GetCurrentWordFromTextContext(context.GridViewer.CurrentWorkspacePlugIn.Context,
                            out textToFind, out _);

                        ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                                MoveInsertionPoint(context, MoveInsertionPointUnit.Word, Direction.Backward,
                                    true), true, InvokePriority.Normal);

                        // When there is no current word but the workspace holds text, the
                        // punctuation context's selected text is searched instead.
                        if (string.IsNullOrEmpty(textToFind) &&
                            !string.IsNullOrEmpty(context.GridViewer.CurrentWorkspacePlugIn.Context.Text.Text))
                            textToFind = context.GridViewer.CurrentWorkspacePlugIn.Context.PunctuationContext
                                .SelectedText;
                    }

                    // Stays null when there is nothing to search, when nothing matches, or when no
                    // match has every cell on its trail visible.
                    FindWordResultViewModel firstFind = null;
                    if (!string.IsNullOrEmpty(textToFind))
                    {
                        // try to find a visible cell
                        var results =
                            FindWordTabViewModel.Search(context.GridViewer.GridSet, textToFind,
                                context.CancellationToken);
                        // Only matches whose whole trail is visible are usable for navigation, and
                        // the first such match in search order is chosen.
                        firstFind = results.Where(x => FindWordTabViewModel.IsAllTrailVisible(x))
                            .FirstOrDefault();
                    }

                    if (firstFind == null)
                    {
                        // After a cancellation no notification is shown, but the selection anchor
                        // is still cleared below.
                        if (!context.CancellationToken.IsCancellationRequested)
                        {
                            if (string.IsNullOrEmpty(textToFind))
                            {
                                Notification.Enqueue(
                                    StringTranslator.T("Type some text to search for", "Find Word Window"),
                                    new LibrarySymbol("[GRID3X]information.wmf"),
                                    CommandCategories.Navigation.DefaultColour);
                            }
                            else
                            {
                                Notification.Enqueue(
                                    string.Format(StringTranslator.T("No match found for '{0}'", "Find Word Window"),
                                        textToFind),
                                    new LibrarySymbol("[GRID3X]information.wmf"),
                                    CommandCategories.Navigation.DefaultColour);
                            }
                        }

                        // clear old SelectionAnchor
                        var textContext = context.GridViewer.CurrentWorkspacePlugIn.Context;
                        // Passing the text length places the insertion point at the end of the
                        // text when the anchor is cleared.
                        ClearSelectionAnchor(context, textContext.Length);

                        return;
                    }

                    // The context is captured now because navigation may switch to a grid with no
                    // workspace before the callback runs.
                    var textContextWhenFindCommandTriggered = context.GridViewer.CurrentWorkspacePlugIn?.Context;

                    // Navigation runs on a thread-pool task without being awaited; the callback
                    // receives whether it was cancelled and tidies the FindWord selection.
                    _ = Task.Run(() =>
                        FindWordCellNavigator.Instance.NavigateCells(firstFind,
                            gridViewModel => GridApp.Navigation.JumpToGrid(gridViewModel.Name, null),
                            context.GridViewer.CommandManager,
                            (isCancelled) =>
                                ClearTextSelection(context, textContextWhenFindCommandTriggered, isCancelled)));
                });
        }

        /// <summary>
        /// Returns its argument so a registration call can blacklist a command inline, e.g.
        /// AddCommandImplementation(WithNoUndo(x), ...).
        /// </summary>
        protected CommandDefinition WithNoUndo(CommandDefinition instance)
        {
            UndoCommandBlacklist.Add(instance);
            return instance;
        }

        /// <summary>
        /// Called when FindWord navigation ends, possibly after the viewer has moved to a grid with
        /// no workspace.
        /// </summary>
        private void ClearTextSelection(CommandExecutionContext commandContext,
            TextContext savedTextContext,
            bool isCancelled = false)
        {
            // re-get the text context in case the active gridviewer changed before FindWord completed
            TextContext textContext = commandContext.GridViewer.CurrentWorkspacePlugIn is NoWorkspacePlugin
                ? savedTextContext
                : commandContext.GridViewer.CurrentWorkspacePlugIn.Context;

            // The anchor is cleared when navigation was cancelled or no workspace is active;
            // otherwise the selection made by FindWord is left as it is.
            if (isCancelled || commandContext.GridViewer.CurrentWorkspacePlugIn is NoWorkspacePlugin)
            {
                // clear the text selection used by FindWord

                ClearSelectionAnchor(commandContext, textContext.Length);
            }
        }

        /// <summary>
        /// Chooses how text is written from the insert type and hands that choice, plus callbacks
        /// for word replacement, space deletion and prefixing, to the grammar helper, which decides
        /// which callback to run.
        /// </summary>
        private void InsertTextCommandAction(CommandExecutionContext context, TextBase text,
            InsertAutoContentType insertType)
        {
            // Symbol-retaining types replace the whole symbol run rather than just the word.
            var replaceSymbolRun = insertType == InsertAutoContentType.ReplaceWordRetainCapitalisationAndSymbol ||
                                   insertType == InsertAutoContentType.ReplaceWordRetainSymbol;

            Action insertTextAction;

            // MatchCase inserts at the caret, ReplaceAll clears the workspace first, and every
            // other type replaces the current word.
            if (insertType == InsertAutoContentType.MatchCase)
            {
                insertTextAction = () => InsertText(text, context);
            }
            else if (insertType == InsertAutoContentType.ReplaceAll)
            {
                insertTextAction = () => ReplaceCurrentText(text, context);
            }
            else
            {
                insertTextAction = () => ReplaceCurrentWord(text, context, replaceSymbolRun);
            }

            GrammarHelper.InsertText(context.Command, text, context, insertTextAction,
                (t, b) => ReplaceCurrentWord(t, context, b), replaceSymbolRun, () => DeleteSpace(context, Direction.Backward),
                t => InsertAtStartOfCurrentWord(t, context));
        }

        /// <summary>
        /// Lists the commands whose text may be merged into one insertion: cell text, space, enter,
        /// time and date; letters, numbers and punctuation are not among them.
        /// </summary>
        private bool IsCombinableTextInsertionCommand(Command command)
        {
            CommandDefinition commandDefinition = command?.CommandDefinition;

            return commandDefinition == InsertCellTextCommandDefinition.Instance ||
                   commandDefinition == InsertSpaceCommandDefinition.Instance ||
                   commandDefinition == InsertEnterCommandDefinition.Instance ||
                   commandDefinition == WriteTimeCommandDefinition.Instance ||
                   commandDefinition == WriteDateCommandDefinition.Instance;
        }

        /// <summary>
        /// Accumulates text from consecutive combinable commands in one batch; it is null whenever
        /// no batch is in progress.
        /// </summary>
        private Document _pendingText;

        /// <summary>
        /// Returns false only while combinable text is being held back, so callers use the result
        /// to decide whether to notify grammar.
        /// </summary>
        public bool InsertText(TextBase text, CommandExecutionContext context)
        {
            // combine multiple paste commands into one
            if (IsCombinableTextInsertionCommand(context.Command))
            {
                // The first combinable command starts a document and later ones append a clone of
                // their text.
                if (_pendingText == null)
                {
                    _pendingText = Document.FromTextBase(text);
                }
                else
                {
                    _pendingText.Append(new[] { text.Clone() });
                }

                // If the next queued command is also combinable, writing waits; for example cell
                // text followed by a space and an enter gives false, false and then one insertion
                // of all three.
                if (IsCombinableTextInsertionCommand(context.CommandBatch.FirstOrDefault()?.Command))
                {
                    // wait til all consecutive text insertions have been batched up
                    return false;
                }

                // The shift key is applied once to the whole combined text, and the buffer is then
                // reset for the next batch.
                var textToInsert = WorkspaceCommandHandlerHelper.ApplyShiftKey(context.GridViewer, _pendingText);

                InsertTextImplementation(textToInsert, context);
                _pendingText = null;
            }
            else
            {
                text = WorkspaceCommandHandlerHelper.ApplyShiftKey(context.GridViewer, text);
                InsertTextImplementation(text, context);
            }

            return true;
        }

        /// <summary>
        /// Any indicator status other than False counts as enabled.
        /// </summary>
        private bool GetIsSelectEnabled(CommandExecutionContext context)
        {
            return context.GridViewer.GetIndicatorStatus(SelectTextCommandDefinition.Instance) !=
                   IndicatorStatus.False;
        }

        private void SetIsSelectEnabled(CommandExecutionContext context, bool value)
        {
            context.GridViewer.SetIndicatorStatus(SelectTextCommandDefinition.Instance,
                value ? IndicatorStatus.True : IndicatorStatus.False);
        }

        /// <summary>
        /// Puts text in front of the word at the caret; for example prefix "un" with current word
        /// "do" writes "undo " keeping the word's symbol.
        /// </summary>
        protected virtual void InsertAtStartOfCurrentWord(TextBase text, CommandExecutionContext context)
        {
            // remove last space
            DeleteSpace(context, Direction.Backward);

            var textContext = GetTextContext(context);

            if (textContext == null)
            {
                return;
            }

            // The symbol is read before DeleteWord changes the text.
            var currentSymbol = textContext.CurrentSymbolRun.Symbol;

            DeleteWord(context, false);

            // The old word is inserted again after the prefix, followed by a space.
            InsertText(
                TextBase.FromString(text.Text + textContext.CurrentWord + " ",
                    currentSymbol), context);
        }

        /// <summary>
        /// Deletes the word or symbol run around the caret, plus one following space for a word,
        /// and inserts text in its place.
        /// </summary>
        public virtual void ReplaceCurrentWord(TextBase text, CommandExecutionContext context, bool replaceSymbolRun)
        {
            TextContext textContext = GetTextContext(context);

            if (textContext == null)
            {
                return;
            }

            // An active selection is cancelled first so the counted deletes act around the caret
            // rather than on the selected text.
            if (textContext.SelectionAnchor != null)
            {
                SelectNone(context);
            }

            int deleteCount;
            int backSpaceCount;

            // For a symbol run, the characters before the caret back to the run start are removed
            // with backspaces and the rest of the run with forward deletes.
            if (replaceSymbolRun)
            {
                backSpaceCount = textContext.InsertionPoint - TreeHelper.GetPosition(textContext.Text,
                    textContext.CurrentSymbolRun);
                deleteCount = textContext.CurrentSymbolRun.Text.Length - backSpaceCount;
            }
            else
            {
                // This arithmetic treats CurrentWordInsertionPoint as the caret's offset inside
                // CurrentWord: with "the cat sat" and the caret after "ca", the caret is at 6 and
                // the offset is 2, so 2 backspaces and 1 forward delete.
                backSpaceCount = textContext.CurrentWordInsertionPoint;
                deleteCount = textContext.CurrentWord.Length - textContext.CurrentWordInsertionPoint;

                // position is the index just past the word; in the example it is 6 - 2 + 3 = 7,
                // where there is a space, so deleteCount becomes 2.
                int position = textContext.InsertionPoint - textContext.CurrentWordInsertionPoint +
                               textContext.CurrentWord.Length;

                // The length check keeps the index inside the text when the word ends the
                // document.
                if (textContext.Length > position && textContext.Text.Text[position] == ' ')
                {
                    deleteCount++;
                }
            }

            // Both deletes run inside the token, so a derived handler can suppress text-change
            // events until the replacement text is inserted.
            using (GetTextEventDisablingToken(context))
            {
                // Forward deletion runs first so the caret stays at the same index for the
                // backspaces.
                DeleteCharacters(context, Direction.Forward, deleteCount);
                DeleteCharacters(context, Direction.Backward, backSpaceCount);
            }

            InsertText(text, context);
        }

        /// <summary>
        /// Clears the whole workspace and resets verb state inside the event token, then inserts
        /// the new text.
        /// </summary>
        private void ReplaceCurrentText(TextBase text, CommandExecutionContext context)
        {
            using(GetTextEventDisablingToken(context))
            {
                Clear(context);
                GrammarHelper.InitializeVerbState();
            }
            InsertText(text, context);
        }

        /// <summary>
        /// The base returns null, which a using block accepts and does not dispose.
        /// </summary>
        protected virtual IDisposable GetTextEventDisablingToken(CommandExecutionContext context)
        {
            return null;
        }
        /// <summary>
        /// Puts punctuation right after the previous word with one space after it, so "hello |"
        /// followed by "." becomes "hello. |".
        /// </summary>
        protected virtual void InsertPunctuation(string punctuation, CommandExecutionContext context)
        {
            // Insert the punctuation in a manner that avoids erroneous predictions, capitalisations.
            PredictionPlugIn predictionPlugIn = context.GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>();

            // When auto-complete can act on the current prediction, a space is typed and removed
            // again, so whatever typing a space triggers runs before the punctuation is added.
            if (AutoCompleteHelper.CanAutoComplete(context.GridViewer, predictionPlugIn.CurrentPredictionType))
            {
                InsertText(DocumentController.CreateTextBase(" "), context);
                DeleteCharacters(context, Direction.Backward, 1);
            }

            // Removes a single space before the caret, if there is one, so the mark joins the
            // word.
            DeleteSpace(context, Direction.Backward);

            InsertText(DocumentController.CreateTextBase(punctuation + " "), context);
        }

        /// <summary>
        /// Deletes backwards from the caret to the start of the current word, or to the previous
        /// word break when the caret is at a word start.
        /// </summary>
        protected virtual void DeleteWord(CommandExecutionContext context, bool automaticallyCapitalise)
        {
            TextContext textContext = GetTextContext(context);

            if (textContext == null)
            {
                return;
            }

            // The caret's offset within the current word is the number of characters to delete.
            int spaces = textContext.CurrentWordInsertionPoint;

            // At a word start such as just after "cat |", the count is taken from the previous
            // word break instead, so the preceding word and its space are deleted.
            if (spaces == 0 && textContext.InsertionPoint > 0)
            {
                int lastBreak = BreakFinder.GetNextBreak(textContext.Text.Text, textContext.InsertionPoint,
                    Direction.Backward, MoveInsertionPointUnit.Word);

                spaces = textContext.InsertionPoint - lastBreak;
            }

            DeleteCharacters(context, Direction.Backward, spaces);
        }

        /// <summary>
        /// Deletes exactly one space beside the caret on the given side and does nothing at a text
        /// boundary or when that character is not a space.
        /// </summary>
        private void DeleteSpace(CommandExecutionContext context, Direction direction)
        {
            var textContext = GetTextContext(context);

            if (textContext == null)
            {
                return;
            }

            // Backward checks the character before the caret, and forward checks the character at
            // the caret.
            if (direction == Direction.Backward)
            {
                if (textContext.InsertionPoint == 0)
                {
                    return;
                }

                if (textContext.Text.Text[textContext.InsertionPoint - 1] != ' ')
                {
                    return;
                }
            }
            else
            {
                if (textContext.Length <= textContext.InsertionPoint)
                {
                    return;
                }

                if (textContext.Text.Text[textContext.InsertionPoint] != ' ')
                {
                    return;
                }
            }

            DeleteCharacters(context, direction, 1);
        }

        /// <summary>
        /// Marks the current word as correct or incorrect and updates the predictor to match.
        /// </summary>
        private void SetSpelling(CommandExecutionContext context, bool isCorrect)
        {
            // Derived handlers can switch the dictionary commands off through CanSetSpelling.
            if (!CanSetSpelling)
            {
                return;
            }

            TextContext textContext = GetTextContext(context);

            if (textContext == null)
            {
                return;
            }

            var word = textContext.CurrentWord;
            var textProcessor = context.GridViewer.GridSet.TextProcessor;

            // A blank word is skipped, but predictions are still refreshed below.
            if (!string.IsNullOrWhiteSpace(word))
            {
                textProcessor.Speller?.SetSpelling(word, isCorrect);

                if (isCorrect)
                {
                    textProcessor.Predictor.Learn(word);
                }
                else
                {
                    textProcessor.Predictor.Remove(word);
                }
            }

            // Prediction is refreshed so suggestions reflect the learned or removed word.
            var predictionPlugIn = context.GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>();
            predictionPlugIn?.OnCurrentWorkspaceTextChanged();
        }

        /// <summary>
        /// Inserts word-list content in the way its insert type asks for: appending a symbol,
        /// replacing the word, replacing everything, or matching case.
        /// </summary>
        private void InsertAutoContent(CommandExecutionContext context)
        {
            var symbolText = GrammarCommandDefinition.GetText(context.Command.Parameters);
            var insertTextType = InsertAutoContentCommandDefinition.GetInsertTextType(context.Command.Parameters);

            // As with verb morphology, the retain-capitalisation types first delete up to the
            // caret before replacement.
            if (insertTextType == InsertAutoContentType.ReplaceWordRetainCapitalisation ||
                insertTextType == InsertAutoContentType.ReplaceWordRetainCapitalisationAndSymbol)
            {
                DeleteWord(context, false);
            }

            switch (insertTextType)
            {
                // This type changes only the symbol of the current word, using the best symbol the
                // predictor gives for the text, and inserts no text.
                case InsertAutoContentType.AppendWordRetainSymbol:
                    SymboliseWord(context,
                        symbolText.GetBestSymbol(context.GridViewer.GridSet.TextProcessor.Predictor), false);
                    break;
                case InsertAutoContentType.ReplaceWord:
                case InsertAutoContentType.ReplaceWordRetainSymbol:
                case InsertAutoContentType.ReplaceWordRetainCapitalisation:
                case InsertAutoContentType.ReplaceWordRetainCapitalisationAndSymbol:
                {
                    var verbState = InsertAutoContentCommandDefinition.GetVerbState(context.Command.Parameters);

                    // When the parameters carry a verb state different from the workspace's, the
                    // command is marked as a verb with the text as its temporary form, so the
                    // grammar helper treats it as a verb.
                    if (verbState != null && verbState != context.GridViewer.CurrentWorkspacePlugIn.VerbState.Value)
                    {
                        GrammarCommandDefinition.SetPartOfSpeech(context.Command.Parameters, PartOfSpeech.Verb);
                        GrammarCommandDefinition.SetTempForm(context.Command.TempData, symbolText.Text);
                    }

                    InsertTextCommandAction(context, symbolText, insertTextType);
                    break;
                }
                // Whole-text and match-case insertions get a trailing space; the word replacement
                // paths above do not add one.
                case InsertAutoContentType.ReplaceAll:
                case InsertAutoContentType.MatchCase:
                    InsertTextCommandAction(context, TextUtility.AddTrailingSpace(symbolText), insertTextType);
                    break;
            }
        }

        /// <summary>
        /// Index of the previous random pick; starting at zero, the first pick also avoids index 0
        /// when the list holds more than one item.
        /// </summary>
        private int _lastRandomValue;

        /// <summary>
        /// Types a random item from a word list, never repeating the previous pick when the list
        /// has more than one item.
        /// </summary>
        private void TypeRandomPhrase(CommandExecutionContext context)
        {
            WordList wordList = TypeRandomPhraseCommandDefinition.GetWordList(context.Command.Parameters);

            // An empty word list does nothing.
            if (!wordList.Items.Any())
            {
                return;
            }

            Random random = new Random();
            int itemIndex;
            // Draws again until the index differs from the last one; with one item, index 0 is
            // accepted at once.
            do
            {
                itemIndex = random.Next(wordList.Items.Count);
            } while (itemIndex == _lastRandomValue && wordList.Items.Count > 1);

            var wordListItem = wordList.Items[itemIndex];
            _lastRandomValue = itemIndex;

            // A temporary InsertAutoContent command with MatchCase is built from the chosen item
            // so the normal insertion path is reused.
            var tempCommand = new Command(InsertAutoContentCommandDefinition.Instance);
            InsertAutoContentCommandDefinition.SetInsertTextType(tempCommand.Parameters,
                InsertAutoContentType.MatchCase);
            InsertAutoContentCommandDefinition.SetParametersFromWordListItem(tempCommand.Parameters, wordListItem);

            // WithNewCommand runs the temporary command in a context derived from the current one.
            InsertAutoContent(context.WithNewCommand(tempCommand));
        }

        /// <summary>
        /// The base allows both dictionary commands.
        /// </summary>
        protected virtual bool CanSetSpelling
        {
            get { return true; }
        }

        /// <summary>
        /// The base does nothing, so the append-symbol insert type has no effect unless a derived
        /// handler overrides this.
        /// </summary>
        protected virtual void SymboliseWord(CommandExecutionContext context, ISymbol symbol, bool clear)
        {
        }

        /// <summary>
        /// The base does nothing; FindWord calls it with the text length to drop the selection
        /// anchor it created.
        /// </summary>
        protected virtual void ClearSelectionAnchor(CommandExecutionContext context, int insertionPoint)
        {
        }
    }
}
