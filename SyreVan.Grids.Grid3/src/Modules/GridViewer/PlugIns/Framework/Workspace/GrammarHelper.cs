using System;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing.Grammar;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Verbs that follow the writing. The workspace keeps a verb state: the one that follows the last verb or pronoun
    /// written (the locale's verb data says which), or the one a verb command sets. Verb cells (cells whose text command
    /// marks its text as a verb) show their verb in that state, and a verb a cell writes is written in it; a prefix is
    /// written at the start of the current word and a suffix joins the word before it.
    /// </summary>
    public static class GrammarHelper
    {
        private static bool _resetVerbState;

        /// <summary>The writing area was cleared: the next writing starts from the locale's reset verb state.</summary>
        public static void InitializeVerbState()
        {
            _resetVerbState = true;
        }

        /// <summary>The writing changed: the verb state follows its last word, and the verb cells follow the state.</summary>
        public static void TextTyped(IGridViewer gridViewer)
        {
            var workspace = gridViewer.CurrentWorkspacePlugIn;
            var verber = (gridViewer.GridSet?.Locale as Locale)?.Verber;
            if (workspace != null && verber != null)
            {
                if (_resetVerbState)
                {
                    _resetVerbState = false;
                    workspace.VerbState.Value.CloneProperties(verber.Config.ResetState);
                }
                var words = workspace.Context.TextToInsertionPoint.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                var following = words.Length == 0 ? null : verber.GetStateFollowingVerb(words[^1].ToLowerInvariant());
                ApplyFollowingState(workspace, following);
            }
            UpdateGrammarCells(gridViewer);
        }

        /// <summary>A verb was written: the verb state becomes the one that follows it.</summary>
        public static void VerbTyped(IGridViewer gridViewer, string verb, bool updateCells)
        {
            var workspace = gridViewer.CurrentWorkspacePlugIn;
            var verber = (gridViewer.GridSet?.Locale as Locale)?.Verber;
            if (workspace != null && verber != null && !string.IsNullOrWhiteSpace(verb))
            {
                ApplyFollowingState(workspace, verber.GetStateFollowingVerb(verb.Trim().ToLowerInvariant()));
            }
            if (updateCells)
            {
                UpdateGrammarCells(gridViewer);
            }
        }

        private static void ApplyFollowingState(WorkspacePlugIn workspace, VerbState following)
        {
            if (following != null)
            {
                workspace.VerbState.Value.CloneProperties(following);
            }
        }

        /// <summary>A verb command set the state (in full, or with <see cref="VerbPart.Update"/> only the parts it names).</summary>
        public static void SetVerbCellState(IGridViewer gridViewer, VerbState verbState)
        {
            var workspace = gridViewer.CurrentWorkspacePlugIn;
            if (workspace != null)
            {
                var current = workspace.VerbState.Value;
                if (verbState.VerbPart == VerbPart.Update)
                {
                    current.VerbPart = VerbPart.Conjugation;
                    current.Person = verbState.Person ?? current.Person;
                    current.Number = verbState.Number ?? current.Number;
                    current.Gender = verbState.Gender ?? current.Gender;
                    current.Time = verbState.Time ?? current.Time;
                    current.Aspect = verbState.Aspect ?? current.Aspect;
                }
                else
                {
                    current.CloneProperties(verbState);
                }
            }
            UpdateGrammarCells(gridViewer);
        }

        public static void UpdateGrammarCells(IGridViewer gridViewer)
        {
            if (gridViewer.Grid is { } grid)
            {
                UpdateGrammarCells(grid, grid.Cells, null, gridViewer.CurrentWorkspacePlugIn);
            }
        }

        /// <summary>As <see cref="UpdateGrammarCells(GridViewer)"/>, leaving the auto-content (prediction) cells to their source.</summary>
        public static void UpdateGrammarCellsExcludingPredictionCells(IGridViewer gridViewer)
        {
            if (gridViewer.Grid is { } grid)
            {
                UpdateGrammarCells(grid, grid.Cells.Where(c => c.Content.CellType != CellType.AutoContent), null, gridViewer.CurrentWorkspacePlugIn);
            }
        }

        public static void UpdateGrammarCells(IGridViewModel grid, System.Collections.Generic.IEnumerable<CellViewModelBase> cells, VerbState verbState, WorkspacePlugIn workspace)
        {
            var state = verbState ?? workspace?.VerbState.Value;
            if (state == null)
            {
                return;
            }
            foreach (var cell in cells.ToList())
            {
                UpdateGrammarCell(grid, cell, state);
            }
        }

        /// <summary>Shows a verb cell's verb in the given state; null when the cell is no verb cell or shows it already.</summary>
        public static EditAction<CellContentViewModel> UpdateGrammarCell(IGridViewModel grid, CellViewModelBase cell, VerbState verbState)
        {
            var verber = (grid?.GridSet?.Locale as Locale)?.Verber;
            if (verber == null || !(cell.Content?.CaptionAndImageContent is CellEditableCaptionAndImageContentViewModel content))
            {
                return null;
            }

            var verb = GetVerb(cell.Content.CommandsContent?.CommandsForExecute?.FirstOrDefault(IsVerbCommand));
            if (string.IsNullOrWhiteSpace(verb))
            {
                return null;
            }

            var form = verbState.VerbPart == VerbPart.Root ? verb : verber.GetVerbPart(verb, verbState);
            if (string.IsNullOrEmpty(form))
            {
                form = verb;
            }

            var editAction = new ChangeValueEditAction<CellContentViewModel, string>(() => content.Caption, s => content.Caption = s, form);
            if (!editAction.IsEffective)
            {
                return null;
            }
            editAction.Execute(cell.Content);
            return editAction;
        }

        private static bool IsVerbCommand(Command command)
        {
            return command?.CommandDefinition is GrammarCommandDefinition
                   && GrammarCommandDefinition.GetPartOfSpeech(command.Parameters) == PartOfSpeech.Verb;
        }

        private static string GetVerb(Command command)
        {
            return command == null ? null : GrammarCommandDefinition.GetText(command.Parameters)?.Text?.Trim();
        }

        /// <summary>The verb in the given state (empty when the locale does not know the verb).</summary>
        public static string ModifyVerb(string verb, VerbState verbState, Locale locale)
        {
            return locale?.Verber?.GetVerbPart(verb, verbState) ?? string.Empty;
        }

        /// <summary>
        /// The written verb at the cursor in the state the command gives; which word it replaces: the one being written,
        /// or (when the cursor follows a space) the one before.
        /// </summary>
        public static string ModifyVerb(ILocale locale, WorkspacePlugIn workspace, ParameterDictionary parameters,
            out SymbolRun symbolRun, out InsertAutoContentType? insertAutoContentType)
        {
            symbolRun = null;
            insertAutoContentType = null;
            var verber = (locale as Locale)?.Verber;
            if (verber == null || workspace == null)
            {
                return null;
            }

            var context = workspace.Context;
            var word = context.CurrentWordToInsertionPoint;
            insertAutoContentType = InsertAutoContentType.ReplaceCurrentWord;
            if (string.IsNullOrWhiteSpace(word))
            {
                word = context.TextToInsertionPoint.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                insertAutoContentType = InsertAutoContentType.ReplacePreviousWord;
            }

            return string.IsNullOrWhiteSpace(word) ? null : verber.GetVerbPart(word.ToLowerInvariant(), VerbMorphologyCommandDefinition.GetVerbState(parameters));
        }

        /// <summary>
        /// Writes a cell's text by its part of speech: a prefix at the start of the current word, a suffix joined to the
        /// word before, a verb in the current verb state, a pronoun as written setting the verb state's person, number and
        /// gender to its own, anything else as the command says.
        /// </summary>
        public static void InsertText(Command command, TextBase text, CommandExecutionContext context, Action insertTextAction,
            Action<TextBase, bool> replaceCurrentWord, bool replaceSymbolRun, Action deleteSpaceBefore, Action<TextBase> insertAtStartOfCurrentWord)
        {
            var partOfSpeech = command?.CommandDefinition is GrammarCommandDefinition
                ? GrammarCommandDefinition.GetPartOfSpeech(command.Parameters)
                : PartOfSpeech.Unknown;

            switch (partOfSpeech)
            {
                case PartOfSpeech.Prefix:
                    insertAtStartOfCurrentWord(text);
                    break;
                case PartOfSpeech.Suffix:
                    deleteSpaceBefore();
                    insertTextAction();
                    break;
                case PartOfSpeech.Verb:
                    var workspace = context.GridViewer.CurrentWorkspacePlugIn;
                    var verb = text.Text.Trim();
                    // A form chosen from the conjugations is written as chosen; a verb cell's verb in the current state.
                    var form = GrammarCommandDefinition.GetTempForm(command.TempData)?.Trim()
                        ?? (workspace == null ? null : ModifyVerb(verb, workspace.VerbState.Value, context.GridViewer.GridSet.Locale as Locale));
                    if (!string.IsNullOrEmpty(form) && form != verb)
                    {
                        replaceCurrentWord(DocumentController.CreateTextBase(form + " "), replaceSymbolRun);
                    }
                    else
                    {
                        insertTextAction();
                    }
                    VerbTyped(context.GridViewer, string.IsNullOrEmpty(form) ? verb : form, false);
                    break;
                default:
                    insertTextAction();
                    break;
            }

            TextTyped(context.GridViewer);
            if (partOfSpeech == PartOfSpeech.Pronoun)
            {
                SetVerbCellState(context.GridViewer, new VerbState
                {
                    VerbPart = VerbPart.Update,
                    Person = GrammarCommandDefinition.GetPerson(command.Parameters),
                    Number = GrammarCommandDefinition.GetNumber(command.Parameters),
                    Gender = GrammarCommandDefinition.GetGender(command.Parameters),
                });
            }
        }
    }
}
