/*
 * Turns a cell into a special cell of a given type and subtypes, as an undoable edit. Execute
 * first removes other cells of the same type and subtype from the Target grid, keeping the
 * returned delegate that puts them back. Only then, if a cell was given, does it build a content
 * model and view model for it. Live cells get one command per given definition, parameters built
 * from the live cell id and a caption from the registered plug-in info; other types get an empty
 * caption and no commands. Undo restores the cell snapshot, then the removed cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateSpecialCellAction : GridEditAction
    {
        private readonly CellViewModelBase _cell;
        private readonly CellContentViewModel _contentViewModel;
        private readonly CellVisibility _visibility;
        private readonly CellType _cellType;
        private readonly string _cellSubType;
        private readonly string _cellSubSubType;
        private readonly CommandCategory _commandCategory;
        private readonly IEnumerable<CommandDefinition> _commands;
        /// <summary>
        /// Set by execute through an out parameter and called by undo; it stays null until execute
        /// has run.
        /// </summary>
        private Action _undoRemoveOtherCells;

        public CellType CellType => _cellType;


        public CreateSpecialCellAction(CellViewModelBase cell, CellType cellType, string cellSubType,
            string cellSubSubType, CommandCategory commandCategory, IEnumerable<CommandDefinition> commands)
        {
            // A null cell is allowed; execute then only removes the other cells of this type.
            if (cell != null)
            {
                _cell = cell;
                _contentViewModel = cell.Content;
                _visibility = _cell.CellVisibility;
            }

            _cellType = cellType;
            _cellSubType = cellSubType;
            _cellSubSubType = cellSubSubType;
            _commandCategory = commandCategory;
            _commands = commands;
        }

        protected override void OnExecute()
        {
            Target.RemoveOtherCellsOfType(null, CellType, _cellSubType, out _undoRemoveOtherCells);

            if (_cell != null)
            {
                var newContentModel = CreateCellContentModel();

                _cell.CellVisibility = CellVisibility.Visible;
                _cell.Content = CellContentViewModelFactory.Create(null, Target, newContentModel);
            }
        }

        private CellContentModel CreateCellContentModel()
        {
            if (_cellType == CellType.LiveCell)
            {
                var commandCollection = new CommandCollection();

                foreach (var commandDefinition in _commands)
                {
                    var command = new Command(commandDefinition);
                    // Indicator commands start with their indicator turned off.
                    if (commandDefinition is IndicatorCommandDefinition)
                    {
                        IndicatorCommandDefinition.SetIndicatorEnabled(command.Parameters, false);
                    }
                    commandCollection.Add(command);
                }

                var cellParameters = CellParameters.FromLiveCellId(_cellSubType);

                // Single throws unless exactly one registered plug-in live cell type has this
                // subtype.
                var liveCellInfoDefinition = GridApp.PlugInDefinitions.SelectMany(p => p.LiveCellTypes).Single(c => c.Info.CellSubType == _cellSubType).Info;

                // An editable caption starts as the live cell's display name; otherwise the
                // caption is empty.
                var caption = new CaptionAndImageCellContent() { Caption = liveCellInfoDefinition.IsCaptionEditable ? liveCellInfoDefinition.DisplayName : string.Empty };
                return new CellContentModel(_cellType, _cellSubType, _cellSubSubType, caption, CreateStyle(), commandCollection, cellParameters);
            }

            return new CellContentModel(_cellType, _cellSubType, _cellSubSubType, new CaptionAndImageCellContent(), CreateStyle(), new CommandCollection(), null);
        }

        /// <summary>
        /// Unspecified cells use the "Workspace" base style with the command category's default
        /// border colour. AutoContent cells use "Auto content" with the default colour of the
        /// special cell info's category. Every other type uses the grid set's built-in style for
        /// the command category. The default branch reads _cell, which is non-null because this
        /// runs only from execute when a cell is set.
        /// </summary>
        private StyleCellContent CreateStyle()
        {
            switch (_cellType)
            {
                case CellType.Unspecified:
                    return new StyleCellContent { BasedOnStyle = "Workspace", BorderColour = _commandCategory.DefaultColour };

                case CellType.AutoContent:
                    return new StyleCellContent { BasedOnStyle = "Auto content", BorderColour = GridApp.GetSpecialCellInfo(_cellType, _cellSubType).Category.DefaultColour };

                default:
                    return new StyleCellContent { BasedOnStyle = _cell.Grid.GridSet.GridSetStyles.GetBuiltInStyle(_commandCategory).Model.Key };
            }
        }


        protected override void OnUndo()
        {
            if (_cell != null)
            {
                // The cell is restored before the removed cells come back, reversing execute's
                // order.
                _cell.CellVisibility = _visibility;
                _cell.Content = _contentViewModel;
            }

            if (_undoRemoveOtherCells != null)
            {
                _undoRemoveOtherCells();
            }
        }

    }
}
