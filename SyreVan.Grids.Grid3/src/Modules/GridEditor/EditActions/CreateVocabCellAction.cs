/*
 * Creates a vocabulary cell whose single command inserts text with grammar details. The caption is
 * the trimmed text, the symbol is the editor's best picture, and the command image fallback is
 * off. After the base fills the cell, the editable cell's programmatic caption is refreshed and
 * the edit actions it returns are kept. Undo reverses these actions, last first, before the base
 * restores the old content.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.ObjectModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateVocabCellAction : CreateActionCellAction
    {
        private readonly EditableCellViewModel _editableCell;
        private readonly List<EditAction<CellContentViewModel>> _captionActions;

        protected override bool IsCommandImageFallbackEnabled => false;

        public CreateVocabCellAction(EditableCellViewModel cell, GridSetStyleViewModel style, WriteCommandEditingViewModel writeEditorResult) :
            base(cell, CreateGridCommand(writeEditorResult), writeEditorResult.Text.Text.Trim(), writeEditorResult.BestCellPicture, style: style)
        {
            _editableCell = cell;
            _captionActions = new List<EditAction<CellContentViewModel>>();
        }

        protected override void OnExecute()
        {
            base.OnExecute();

            // Cleared so a repeated execute keeps only the actions from this run.
            _captionActions.Clear();
            _captionActions.AddRange(_editableCell.RefreshProgrammaticCaption());
        }

        protected override void OnUndo()
        {
            // Reverse order undoes later caption edits before earlier ones, and all of them before
            // the original content returns.
            for (var i = _captionActions.Count - 1; i >= 0; i--)
            {
                _captionActions[i].Undo();
            }

            base.OnUndo();
        }

        private static Command CreateGridCommand(WriteCommandEditingViewModel writeEditorResult)
        {
            var command = new Command(InsertTextCommandDefinition.Instance);

            // With null Text the command keeps its default parameters and no grammar details are
            // set.
            if (writeEditorResult.Text != null)
            {
                // Works on a clone so the editor result's text is left unchanged.
                var gridText = writeEditorResult.Text.Clone();

                // E.g. "dog" as a noun is stored with a trailing space, while "." as punctuation
                // is stored as is.
                if (writeEditorResult.PartOfSpeech != PartOfSpeech.Punctutation)
                {
                    //punctuationMarks should not have a trailing space
                    gridText = TextUtility.AddTrailingSpace(gridText);
                }

                GrammarCommandDefinition.SetText(command.Parameters, gridText);
                GrammarCommandDefinition.SetPartOfSpeech(command.Parameters, writeEditorResult.PartOfSpeech);
                GrammarCommandDefinition.SetPerson(command.Parameters, writeEditorResult.Person);
                GrammarCommandDefinition.SetNumber(command.Parameters, writeEditorResult.Number);
                GrammarCommandDefinition.SetGender(command.Parameters, writeEditorResult.Gender);
            }

            return command;
        }

     }
}
