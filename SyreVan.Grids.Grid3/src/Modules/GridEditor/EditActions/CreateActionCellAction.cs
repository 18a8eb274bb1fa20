/*
 * Replaces one cell's content with an editable action cell holding a single command, as an
 * undoable edit. The constructor snapshots the cell's current content and visibility for undo and
 * settles the caption and symbol. An explicit caption wins over the command definition's cell
 * caption. An explicit symbol wins over the command image, which is used only when
 * IsCommandImageFallbackEnabled allows it. Subclasses override that property to turn the fallback
 * off or limit it.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateActionCellAction : GridEditAction, ICreateCellAction
    {
        private readonly Command _command;
        private readonly CellContentViewModel _contentViewModel;
        private readonly CellVisibility _visibility;
        protected readonly CellViewModelBase _cell;
        private readonly ISymbol _symbol;

        protected string Caption { get; set; }
        public Command Command => _command;

        protected virtual bool IsCommandImageFallbackEnabled => true;

        private readonly GridSetStyleViewModel _style;

        public CreateActionCellAction(CellViewModelBase cell, Command command, string caption = null, ISymbol symbol = null, GridSetStyleViewModel style = null, string language = null)
        {
            _cell = cell;
            // Set before IsCommandImageFallbackEnabled is read below, because a subclass override
            // of that property reads Command.
            _command = command;

            // With a null cell nothing is snapshotted, and caption, symbol and style stay unset.
            if (cell != null)
            {
                _contentViewModel = cell.Content;
                _visibility = cell.CellVisibility;

                var commandImageAndCaption = new CommandDefinitionViewModel(_command.CommandDefinition, language);

                Caption = caption ?? commandImageAndCaption.CellCaption;
                _symbol = symbol ?? (IsCommandImageFallbackEnabled ? commandImageAndCaption.Image : null);
                _style = style;
            }

        }

        protected override void OnExecute()
        {
            //Apply new content
            var styles = _cell.Grid.GridSet.GridSetStyles;

            _cell.CellVisibility = CellVisibility.Visible;
            _cell.Content = new CellContentViewModel(
                CellType.Normal,
                null,
                null,
                new CellEditableCaptionAndImageContentViewModel(
                    new CaptionAndImageCellContent()
                ) { Caption = Caption, ImageSymbol = _symbol },
                new CellStyleContentViewModel(styles, (_style ?? styles.GetBuiltInStyle(_command.CommandDefinition.Category)).Model.Key),
                new CellEditableCommandsContentViewModel(_command),
                null);
        }

        protected override void OnUndo()
        {
            // Restores the same content object saved at construction, together with the old
            // visibility.
            _cell.Content = _contentViewModel;
            _cell.CellVisibility = _visibility;
        }

    }
}
