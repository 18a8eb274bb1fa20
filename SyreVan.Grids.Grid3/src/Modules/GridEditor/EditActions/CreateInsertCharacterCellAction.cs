/*
 * Creates an action cell that inserts one character: the command's character parameter is set from
 * the letter model's string form, and the caption comes from the letter result. No symbol is
 * passed and the command image fallback is disabled, so the cell gets no image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Letters.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateInsertCharacterCellAction : CreateActionCellAction
    {
        protected override bool IsCommandImageFallbackEnabled => false;

        public CreateInsertCharacterCellAction(CellViewModelBase cell, GridSetStyleViewModel style, LetterResult letterResult) :
            base(cell, CreateGridCommand(letterResult.Model.ToString(), letterResult.CommandDefinition), letterResult.Caption, style: style)
        {
        }

        private static Command CreateGridCommand(string letter, InsertCharacterCommandDefinition commandDefinition)
        {
            var command = new Command(commandDefinition);
            InsertCharacterCommandDefinition.SetCharacter(command.Parameters, letter);
            return command;
        }
    }
}
