/*
 * Decides which commands the prediction plug-in acts on when a cell's grid commands and a queued
 * batch run together. Each list is first cut to prediction plug-in commands up to its first jump.
 * Add-to-word-list toggles that follow an earlier workspace or clipboard command are dropped, and
 * batch commands are judged with the grid commands as history. The constructor then thins the
 * prediction requests, keeping the last one and the last one before each more-predictions command.
 * Static helpers also tell whether a batch will make the current predictions stale.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
    public class PredictionCommandBatchModification : CommandBatchModification
    {
        /// <summary>
        /// The handled grid and batch commands in their original order, minus the prediction
        /// requests the constructor skips.
        /// </summary>
        public IReadOnlyCollection<Command> ActionableCommands { get; }

        public PredictionCommandBatchModification(IEnumerable<Command> gridCommands, IEnumerable<Command> batchCommands)
        {
            HandledGridCommands = GetHandleableCommands(gridCommands).ToList();
            // Passing gridCommands as history lets a workspace or clipboard command in the grid
            // list suppress matching toggles in the batch; the grid list itself is filtered with
            // no history.
            HandledBatchCommands = GetHandleableCommands(batchCommands, gridCommands).ToList();
            var actionableCommands = new List<Command>();
            var haveRelevantPredictionCommand = true;
            // Walks from the last command backwards and inserts at the front to keep the original
            // order. The flag starts true, so the final prediction request is kept; after one is
            // kept, earlier requests are skipped until a more-predictions command is passed.
            // Example: P1, More, P2, P3 becomes P1, More, P3.
            foreach (var command in HandledGridCommands.Concat(HandledBatchCommands).Reverse())
            {
                var isPrediction = IsPredictionCommand(command, false);
                if (isPrediction && !haveRelevantPredictionCommand) 
                    continue; // skip 
                // More is never counted as a prediction here, because isPrediction was computed
                // with includeMoreCommand false, so it is always kept and it re-enables the
                // request before it.
                if (command.CommandDefinition == MorePredictionsCommandDefinition.Instance)
                    haveRelevantPredictionCommand = true;
                actionableCommands.Insert(0, command);
                if (isPrediction)
                    haveRelevantPredictionCommand = false;
            }
            ActionableCommands = actionableCommands;
        }

        /// <summary>
        /// True for the six predict definitions, and for the more-predictions definition only when
        /// includeMoreCommand is set.
        /// </summary>
        public static bool IsPredictionCommand(Command command, bool includeMoreCommand)
        {
            return command.CommandDefinition == PredictCompletionsCommandDefinition.Instance ||
                   command.CommandDefinition == PredictThisCommandDefinition.Instance ||
                   command.CommandDefinition == PredictSpelledLikeCommandDefinition.Instance ||
                   command.CommandDefinition == PredictSoundsLikeCommandDefinition.Instance ||
                   command.CommandDefinition == PredictSymbolsCommandDefinition.Instance ||
                   command.CommandDefinition == PredictConjugationsCommandDefinition.Instance ||
                   (includeMoreCommand && command.CommandDefinition == MorePredictionsCommandDefinition.Instance);
        }

        public static bool CommandBatchWillInvalidatePrediction(IEnumerable<CommandBatchEntry> commandBatch, GridViewModel currentGrid)
        {
            // A null batch gives false; otherwise any command that leaves the current grid or
            // requests new predictions makes this true.
            return commandBatch?.Select(c => c.Command).Any(c => IsJumpAway(c, currentGrid) || IsPredictionCommand(c, false)) == true;
        }

        private static bool IsJumpAway(Command c, GridViewModel currentGrid)
        {
            // Home and keyboard jumps only count when the current grid is not already that grid.
            if (c.CommandDefinition == JumpHomeCommandDefinition.Instance)
            {
                return !currentGrid.IsHomeGrid;
            }

            if (c.CommandDefinition == JumpToKeyboardGridCommandDefinition.Instance)
            {
                return !currentGrid.IsKeyboardGrid;
            }

            if (c.CommandDefinition == JumpToGridCommandDefinition.Instance)
            {
                // Compares the target name with the current grid's name, ignoring case under the
                // current culture, so jumping to the grid already shown is not a jump away.
                return !BaseGridNameCommandDefinition.GetGridName(c.Parameters).Equals(currentGrid.Name, StringComparison.CurrentCultureIgnoreCase);
            }

            return c.CommandDefinition.IsJumpCommand;
        }

        private static IEnumerable<Command> GetHandleableCommands(IEnumerable<Command> commands, IEnumerable<Command> previousCommands = null)
        {
            if (commands == null)
                yield break;

            Func<Command, bool> isClipboardMutationCommand = c => c.CommandDefinition == CopyToClipboardCommandDefinition.Instance;
            Func<Command, bool> isWorkspaceMutationCommand = 
                c => WorkspaceCommands.Definitions.Contains(c.CommandDefinition);
            var havePreviousClipboardMutationCommand = false;
            var havePreviousWorkspaceMutationCommand = false;
            // The history is scanned in full, with no stop at jump commands, only to seed the two
            // flags.
            if (previousCommands != null)
            {
                foreach (var command in previousCommands)
                {
                    havePreviousClipboardMutationCommand = havePreviousClipboardMutationCommand ||
                                                    isClipboardMutationCommand(command);
                    havePreviousWorkspaceMutationCommand = havePreviousWorkspaceMutationCommand ||
                                                    isWorkspaceMutationCommand(command);
                }
            }
            // Commands after the first jump command are ignored, and the jump itself is not
            // yielded.
            foreach (var command in commands.TakeWhile(c => !c.CommandDefinition.IsJumpCommand))
            {
                // The flags include the current command, so they cover everything up to and
                // including this position.
                havePreviousClipboardMutationCommand = havePreviousClipboardMutationCommand || isClipboardMutationCommand(command);
                havePreviousWorkspaceMutationCommand = havePreviousWorkspaceMutationCommand || isWorkspaceMutationCommand(command);
                if (IsPredictionPlugInCommand(command))
                {
                    if (command.CommandDefinition == AddToWordListToggleCommandDefinition.Instance)
                    {
                        var unit = AddToWordListToggleCommandDefinition.GetUnit(command.Parameters);
                        switch (unit)
                        {
                            case AddToWordListUnit.Sentence:
                            case AddToWordListUnit.Phrase:
                            case AddToWordListUnit.Word:
                                // Sentence, phrase and word toggles are dropped once any workspace
                                // command has been seen.
                                if (havePreviousWorkspaceMutationCommand) break;
                                yield return command;
                                break;

                            // Whole-target toggles are dropped once a clipboard copy has been
                            // seen, while previous-item toggles below are always kept.
                            case AddToWordListUnit.AllTargets:
                                if (havePreviousClipboardMutationCommand) break;
                                yield return command;
                                break;

                            case AddToWordListUnit.PreviousItems:
                                yield return command;
                                break;
                            default:
                                // An unknown unit is logged and the toggle is dropped.
                                Logger.Instance.Warn($"Unknown {nameof(AddToWordListUnit)} {unit} in {nameof(PredictionCommandBatchModification)}.{nameof(GetHandleableCommands)}");
                                break;
                        }
                    } else {
                        yield return command;
                    }
                }
            }
        }

        private static bool IsPredictionPlugInCommand(Command command)
        {
            // Covers the prediction requests including more-predictions, plus the word list
            // commands and the word insert and delete definitions.
            if (IsPredictionCommand(command, true))
                return true;

            return command.CommandDefinition == ChangeWordListCommandDefinition.Instance ||
                   command.CommandDefinition == RevertToGridWordListCommandDefinition.Instance ||
                   command.CommandDefinition == ClearWordListCommandDefinition.Instance ||
                   command.CommandDefinition == AddToWordListToggleCommandDefinition.Instance ||
                   command.CommandDefinition == InsertWordAutoContentCommandDefinition.Instance ||
                   command.CommandDefinition == DeleteWordListItemToggleCommandDefinition.Instance ||
                   command.CommandDefinition == DeleteWordAutoContentCommandDefinition.Instance ||
                   command.CommandDefinition == MoreWordsCommandDefinition.Instance;
        }
    }
}
