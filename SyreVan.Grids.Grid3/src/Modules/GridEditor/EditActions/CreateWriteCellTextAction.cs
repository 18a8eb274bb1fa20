/*
 * Builds a cell action from a command definition, passing an empty string and null to the base
 * constructor, and keeps the command's inserted text out of the cell label until the action runs.
 * On execute it switches the label on, runs the base creation, and, for an editable cell, stores
 * itself on the cell and puts the cell into caption editing.
 */
using System.Windows;

using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateWriteCellTextAction : CreateActionCellAction
    {
        protected override bool IsCommandImageFallbackEnabled => false;

        public CreateWriteCellTextAction(CellViewModelBase cell, GridSetStyleViewModel style, string language, CommandDefinition commandDefinition)
            : base(cell, new Command(commandDefinition), string.Empty, null, style, language)
        {
            // The label starts as Never, and OnExecute switches it to Always before the base runs.
            InsertTextCommandDefinition.SetShowInCellLabel(Command.Parameters, ShowInCellLabel.Never);
        }

        protected override void OnExecute()
        {
            // Fix for GRID3X-2517 : Leave this toggle
            // true long enough for caption to render
            InsertTextCommandDefinition.SetShowInCellLabel(Command.Parameters, ShowInCellLabel.Always);

            base.OnExecute();

            if (_cell is EditableCellViewModel editableCell)
            {
                // The action is stored on the cell before caption editing is switched on.
                editableCell.CreateWriteCellTextAction = this;
                editableCell.IsEditingCaption = true;
            }
        }
    }
}
