/*
 * Routes symbol-workspace commands to the workspace's text controller and keeps three undo stacks
 * in step: text, verb state and prediction. Every command registered through
 * AddCommandImplementation is wrapped so that, at most once per command batch, the controller
 * pushes an undo state and a matching entry goes to the verb and prediction stacks. Navigation,
 * new-document and delete commands empty all three stacks instead. UndoWorkspaceEdit pops the
 * stacks back using the action key the controller returns. Separately, Clear keeps a one-shot copy
 * of the document and verb state for UndoClear, which later edits discard.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WordProcessor;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Threading;
using System;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Handles commands for the symbol workspace.
    /// </summary>
    /// <typeparam name="TD">Plug-in definition type resource key</typeparam>
    /// <typeparam name="TP">The type of symbol workspace plug-in</typeparam>
    /// <typeparam name="TC">The type of symbol workspace core</typeparam>
    public abstract class SymbolWorkspaceCommandHandler<TD, TP, TC> : WorkspaceCommandHandler<TD, TP>
        where TD : IPlugInDefinition
        where TP : SymbolWorkspacePlugIn<TC>
        where TC : SymbolWorkspaceCore
    {
        /// <summary>
        /// Non-null only between the first wrapped command of a batch and that batch's
        /// CommandBatchExecuted event; while it is set, further commands in the same batch record
        /// no undo state.
        /// </summary>
        private CommandManager _commandManager = null;                                                          // Holds the command manager we used
        /// <summary>
        /// Copy of the document taken by Clear; null means UndoClear has nothing to restore.
        /// Inserts, deletions and symbolising set it back to null, so undo-clear only works until
        /// the next edit.
        /// </summary>
        private TextBase _undoClearWorkspace = null;                                                            // Holds the text to be put back in the workspace by clear undo command 
        /// <summary>
        /// Set and reset together with _undoClearWorkspace.
        /// </summary>
        private VerbState _undoVerbState = null;                                                                // Verb being composed when the previous "clear" action was executed.

        /// <summary>
        /// Each entry pairs the action key returned by PushUndoState with the verb state at that
        /// moment, or with null if the verb state had not been created yet; 20 is passed as the
        /// capacity.
        /// </summary>
        private readonly MaxStack<Tuple<string, VerbState>> _verbUndoStack = new MaxStack<Tuple<string, VerbState>>(20);

        /// <summary>
        /// Creates a new symbol workspace command handler.
        /// </summary>
        /// <param name="plugInDefinition">Plug-In Definition</param>
        public SymbolWorkspaceCommandHandler(TD plugInDefinition)
            : base(plugInDefinition)
        {
            // clear
            AddCommandImplementation(UndoClearCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, context =>
            {
                UndoClear(context);
            });

            // next symbol
            AddCommandImplementation(NextSymbolCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, context =>
            {
                // Next symbol and clear symbol differ only in the clear flag passed through to the
                // plug-in.
                SymboliseWord(context, null, false);
            });

            // clear symbol
            AddCommandImplementation(ClearSymbolCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, context =>
            {
                SymboliseWord(context, null, true);
            });

            // print
            AddCommandImplementation(WithNoUndo(PrintCommandDefinition.Instance), GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                // Runs on the calling thread rather than the UI thread; when CanPrint is false the
                // command does nothing.
                if (plugIn.CanPrint)
                    plugIn.GridViewer.Print(true);
            });

            // undo
            AddCommandImplementation(WithNoUndo(UndoWorkspaceEditCommandDefinition.Instance), GridCommandHandlerBase.InvokeOn.UIThread, context =>
            {
                UndoWorkspaceEdit(context);
            });
        }

        /// <remarks/>
        protected override void AddCommandImplementation(CommandDefinition commandDefinition, GridCommandHandlerBase.InvokeOn invokeOn, Action<CommandExecutionContext> implementation)
        {
            // Wraps the implementation in a function that records undo state before running it and
            // returns a new default CommandExecutionResult.
            AddCommandImplementation(commandDefinition, invokeOn, (context) =>
            {
                // SubscribeToCommandManagerEvents is evaluated first and returns true only for the
                // first wrapped command since the last batch finished, so undo is recorded once
                // per batch; a blacklisted command that comes first still uses up that slot, and
                // the later commands in that batch record nothing.
                if (SubscribeToCommandManagerEvents(context) && CommandAffectsUndoStack(commandDefinition))
                {
                    // These commands empty the text, verb and prediction undo stacks instead of
                    // pushing to them, which keeps the three stacks aligned.
                    if (commandDefinition == PreviousCommandDefinition.Instance ||
                        commandDefinition == NextCommandDefinition.Instance ||
                        commandDefinition == NewDocumentCommandDefinition.Instance ||
                        commandDefinition == DeleteCommandDefinition.Instance)
                    {
                        GetPlugIn(context).Core.SymbolTextBox.Controller.ClearUndoStack();
                        _verbUndoStack.Clear();
                        context.GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().ClearUndoStack();
                    }
                    else
                    {
                        var plugin = GetPlugIn(context);
                        // The returned key ties the verb and prediction entries to the
                        // controller's entry so UndoWorkspaceEdit can match them; when it is null,
                        // no verb or prediction entry is added.
                        string lastAction = plugin.Core.SymbolTextBox.Controller.PushUndoState();

                        if (!(lastAction is null))
                        {
                            // The live verb state is passed through Clone rather than stored
                            // directly; if it was never created (IsValueCreated false), null is
                            // stored and a later undo leaves the verb state untouched.
                            _verbUndoStack.Push(
                                Tuple.Create<string, VerbState>(
                                    lastAction,
                                    plugin.VerbState.IsValueCreated ? plugin.VerbState.Value.Clone() as VerbState : null));

                            context.GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().PushUndoState(lastAction);
                        }
                    }
                }

                // The implementation runs after undo recording, so the pushed state is the one
                // from before this command's edits.
                implementation(context);
                return new CommandExecutionResult();
            });
        }

        /// <summary>
        /// Checks whether the command we're executing should record an undo operation.
        /// </summary>
        /// <param name="commandDefinition">The command</param>
        /// <returns></returns>
        private bool CommandAffectsUndoStack(CommandDefinition commandDefinition)
        {
            return !UndoCommandBlacklist.Contains(commandDefinition);
        }

        /// <summary>
        /// Subscribe to CommandManager events (to record undo operations)
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private bool SubscribeToCommandManagerEvents(CommandExecutionContext context)
        {
            // _commandManager is reset in OnCommandBatchExecuted, which re-arms this check for the
            // next batch.
            if (_commandManager == null)
            {
                _commandManager = context.CommandManager;
                _commandManager.CommandBatchExecuted += OnCommandBatchExecuted;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when a command is executed (indicating that we need to record an undo-able operation).
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void OnCommandBatchExecuted(object sender, CommandBatch e)
        {
            // Unsubscribes after one batch, so the next wrapped command subscribes again and
            // records undo once more.
            _commandManager.CommandBatchExecuted -= OnCommandBatchExecuted;
            _commandManager = null;
        }

        /// <summary>
        /// Undo the current command.
        /// </summary>
        /// <param name="context">Context</param>
        private void UndoWorkspaceEdit(CommandExecutionContext context)
        {
            // UndoLastAction returns the key of the step it undid, or null; the prediction plug-in
            // is asked to undo the step with that same key.
            string lastUndoOperation = GetController(context).UndoLastAction();

            if  (!(lastUndoOperation is null))
                context.GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().UndoLastAction(lastUndoOperation);

            if (_verbUndoStack.Count > 0)
            {
                // The verb entry is popped only when its key matches the undone text step,
                // otherwise the verb stack is left as it is; a null key from the controller never
                // matches, because only non-null keys are pushed.
                if (_verbUndoStack.Peek().Item1 != lastUndoOperation)
                    return;

                var verbState = _verbUndoStack.Pop().Item2;

                if (verbState != null)
                {
                    // Properties are copied into the plug-in's existing verb state rather than
                    // replacing it, and the grammar cells are then refreshed from the restored
                    // verb.
                    GetPlugIn(context).VerbState.Value.CloneProperties(verbState);

                    GrammarHelper.UpdateGrammarCells(context.GridViewer);
                }
            }
        }

        /// <summary>
        /// Gets the symbol text box of the current command execution context.
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns></returns>
        protected Text.Controls.ViewModels.SymbolTextBoxViewModel GetSymbolTextBox(CommandExecutionContext context)
        {
            return GetPlugIn(context).Core.SymbolTextBox;
        }

        /// <summary>
        /// Gets the controller for the current command execution context.
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns></returns>
        protected Controller GetController(CommandExecutionContext context)
        {
            return GetSymbolTextBox(context).Controller;
        }

        /// <remarks/>
        protected override TextContext GetTextContext(CommandExecutionContext context)
        {
            return GetController(context).Context;
        }

        /// <remarks/>
        protected override void InsertTextImplementation(TextBase text, CommandExecutionContext context)
        {
            // Prediction animation is turned off when the batch will invalidate the prediction
            // anyway.
            bool animatePrediction = !PredictionCommandBatchModification.CommandBatchWillInvalidatePrediction(context.CommandBatch, context.GridViewer.Grid);

            // Any insertion discards the pending undo-clear copy, so undo-clear can't put old text
            // back on top of new edits.
            ResetUndoClearBuffer();

            var plugIn = GetPlugIn(context);
            var newText = plugIn.AddText(text, true, animatePrediction);

            // Speak-as-you-type is skipped when the batch starts with Stop Speaking; an empty
            // batch gives null here, which differs from that command, so the text is spoken.
            if (context.CommandBatch.FirstOrDefault()?.Command.CommandDefinition != SyreVan.Grids.Storage.PlugIns.Speech.StopSpeakingCommandDefinition.Instance)
                plugIn.SpeakAsYouType(TextBase.FromString(newText));
        }

        /// <remarks/>
        protected override void CopyToClipboard(CommandExecutionContext context)
        {
            GetController(context).Copy();
        }

        /// <remarks/>
        protected override void PasteFromClipboard(CommandExecutionContext context)
        {
            InvokeOnUIThread(context, controller => controller.Paste());
        }

        /// <remarks/>
        protected override void Clear(CommandExecutionContext context)
        {
            //store the VerbState before clearing
            var verbState = new VerbState();
            // The verb state is copied into a new object before clearing, and UndoClear later
            // copies these properties back into the live one.
            verbState.CloneProperties(context.GridViewer.CurrentWorkspacePlugIn.VerbState.Value);
            _undoVerbState = verbState;
            //duplicate contents for undo
            _undoClearWorkspace = GetSymbolTextBox(context).Document.Clone();
            //clear
            InvokeOnUIThread(context, controller => controller.Clear());
        }

        /// <remarks/>
        private void UndoClear(CommandExecutionContext context)
        {
            // Does nothing unless Clear has run since the last edit; after restoring, the buffer
            // is emptied, so a second undo-clear has no effect.
            if (_undoClearWorkspace != null)
            {
                InvokeOnUIThread(context, controller => controller.Insert(_undoClearWorkspace));
                var plugIn = context.GridViewer.CurrentWorkspacePlugIn;
                plugIn.VerbState.Value.CloneProperties(_undoVerbState);
                ResetUndoClearBuffer();
            }
        }

        /// <remarks/>
        private void ResetUndoClearBuffer()
        {
            _undoClearWorkspace = null;
            _undoVerbState = null;
        }

        /// <remarks/>
        protected override void DeleteWord(CommandExecutionContext context, bool record)
        {
            ResetUndoClearBuffer();

            // When record is false, a text-event disabling token is held during the deletion and
            // disposed afterwards; when record is true, the using statement gets null, which C#
            // allows and disposes nothing.
            using (record ? null : GetPlugIn(context).TextEventDisablingTokenSource.GetDisablingToken())
            {
                InvokeOnUIThread(context, controller => controller.DeleteUnit(MoveInsertionPointUnit.Word, 1, Direction.Backward));
            }
        }

        /// <remarks/>
        protected override void DeleteCharacters(CommandExecutionContext context, Direction direction, int count)
        {
            // A zero count returns before touching the undo-clear buffer, so that buffer stays
            // available.
            if (count == 0)
                return;

            ResetUndoClearBuffer();
            InvokeOnUIThread(context, controller => controller.DeleteUnit(MoveInsertionPointUnit.Character, count, direction));
        }

        /// <remarks/>
        protected override IDisposable GetTextEventDisablingToken(CommandExecutionContext context)
        {
            return GetPlugIn(context).TextEventDisablingTokenSource.GetDisablingToken();
        }

        /// <remarks/>
        protected override void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret, bool canUseSecondScreen)
        {
            MoveInsertionPointUnit unitToSpeak;
            bool includeHighlightColourChange = false;

            // Character and Word read backwards from the caret (PreviousCharacter, PreviousWord),
            // while Utterance uses the Word unit; UtterancePlusCommandText does the same and also
            // asks for the highlight colour change. Any other value falls back to
            // PreviousCharacter.
            switch (unit)
            {
                case SpeakUnit.All:
                    unitToSpeak = MoveInsertionPointUnit.All;
                    break;
                case SpeakUnit.Paragraph:
                    unitToSpeak = MoveInsertionPointUnit.Paragraph;
                    break;
                case SpeakUnit.Character:
                    unitToSpeak = MoveInsertionPointUnit.PreviousCharacter;
                    break;
                case SpeakUnit.Word:
                    unitToSpeak = MoveInsertionPointUnit.PreviousWord;
                    break;
                case SpeakUnit.Sentence:
                    unitToSpeak = MoveInsertionPointUnit.Sentence;
                    break;
                case SpeakUnit.Utterance:
                    unitToSpeak = MoveInsertionPointUnit.Word;
                    break;
                case SpeakUnit.UtterancePlusCommandText:
                    unitToSpeak = MoveInsertionPointUnit.Word;
                    includeHighlightColourChange = true;
                    break;
                default:
                    unitToSpeak = MoveInsertionPointUnit.PreviousCharacter;
                    break;
            }

            SpeakAsYouTypeHelper.Speak(context, GetSymbolTextBox(context), unitToSpeak, moveCaret, includeHighlightColourChange, canUseSecondScreen);
        }

        /// <remarks/>
        protected override void MoveInsertionPoint(CommandExecutionContext context, MoveInsertionPointUnit moveUnit, Direction direction, bool select)
        {
            InvokeOnUIThread(context, controller => controller.MoveInsertionPoint(moveUnit, direction, select));
        }

        /// <remarks/>
        protected override void SelectAll(CommandExecutionContext context)
        {
            InvokeOnUIThread(context, controller => controller.SelectAll());
        }

        /// <remarks/>
        protected override void SelectNone(CommandExecutionContext context)
        {
            InvokeOnUIThread(context, controller => controller.ClearSelectionAnchor());
        }

        /// <remarks/>
        protected override void SymboliseWord(CommandExecutionContext context, ISymbol symbol, bool clear)
        {
            ResetUndoClearBuffer();
            InvokeOnUIThread(context, controller =>
            {
                GetPlugIn(context).SymboliseWord(context, symbol, clear);
            });
        }

        /// <remarks/>
        protected override void ClearSelectionAnchor(CommandExecutionContext context, int insertionPoint)
        {
            InvokeOnUIThread(context, controller =>
            {
                // The anchor is cleared and the caret set to exactly insertionPoint, in that
                // order, within one UI-thread call.
                controller.ClearSelectionAnchor();
                controller.SetInsertionPoint(insertionPoint, GetInsertionPointRequest.Exact);
            });
        }

        /// <remarks/>
        private void InvokeOnUIThread(CommandExecutionContext context, Action<Controller> action)
        {
            // The controller is resolved on the calling thread before dispatch; only the action
            // runs on the UI thread.
            var controller = GetController(context);

            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                action.Invoke(controller);
            });
        }
    }
}
