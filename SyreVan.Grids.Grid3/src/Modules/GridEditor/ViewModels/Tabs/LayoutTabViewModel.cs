/*
 * Backs the grid editor's Layout tab with galleries for label position, empty-cell visibility,
 * cell spacing and row and column size, plus commands that insert and delete rows and columns.
 * Each gallery item and command wraps an edit action run through the shared EditingContext,
 * reading and writing either the parent view model's grid set settings or its current grid. The
 * size galleries read their current value from the rows and columns the selected cells cover, so a
 * selection change invalidates them. The delete and insert commands re-check whether they can run
 * when the selection or the grid's row or column count changes, through notifiers whose
 * subscriptions are registered with AddDisposable.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings;
    public class LayoutTabViewModel : TabViewModel
    {
        /// <summary>
        /// Backing fields for the galleries stay null until their property is first read, which is
        /// why OnSelectedCellsChanged uses null-conditional calls.
        /// </summary>
        private GalleryViewModel<bool> _textPositions;
        private GalleryViewModel<bool> _hideEmptyCells;
        private EnumGalleryViewModel<GridSetSettings.CellSpacing> _cellSpacings;
        private EnumGalleryViewModel<ColumnRowSize> _rowSizes;
        private EnumGalleryViewModel<ColumnRowSize> _columnSizes;

        /// <summary>
        /// Command fields are filled on first access and then reused, so each command and its
        /// notifiers are created once per tab.
        /// </summary>
        private ICommand _deleteColumnsCommand;
        private ICommand _deleteRowsCommand;
        /// <summary>
        /// Resolved once for the type from the global container; it supplies the text flow
        /// direction that decides which side counts as left or right for column insertion.
        /// </summary>
        private static readonly ILocaleService LocaleService = ServiceContainer.GlobalInstance.GetService<ILocaleService>();
        private ICommand _insertRowAboveCommand;
        private ICommand _insertRowBelowCommand;
        private ICommand _insertColumnLeftCommand;
        private ICommand _insertColumnRightCommand;

        public override string Header => StringTranslator.T("Layout", "Grid Editor");

        public override string KeyTipKeys => StringTranslator.T("L", "Grid Editor KeyTips");
        /// <summary>
        /// Each gallery is built on first read and passed through AddDisposable so it is disposed
        /// with the tab; later reads return the same instance.
        /// </summary>
        public GalleryViewModel<bool> TextPositions => _textPositions ?? (_textPositions = AddDisposable(CreateTextPositions()));
        public GalleryViewModel<bool> HideEmptyCells => _hideEmptyCells ?? (_hideEmptyCells = AddDisposable(CreateHideEmptyCells()));
        public EnumGalleryViewModel<GridSetSettings.CellSpacing> CellSpacings => _cellSpacings ?? (_cellSpacings = AddDisposable(CreateCellSpacings()));
        public EnumGalleryViewModel<ColumnRowSize> RowSizes => _rowSizes ?? (_rowSizes = AddDisposable(CreateRowSizes()));
        public EnumGalleryViewModel<ColumnRowSize> ColumnSizes => _columnSizes ?? (_columnSizes = AddDisposable(CreateColumnSizes()));

        public ICommand DeleteColumnsCommand => _deleteColumnsCommand ?? (_deleteColumnsCommand = CreateDeleteColumnsCommand());
        public ICommand DeleteRowsCommand => _deleteRowsCommand ?? (_deleteRowsCommand = CreateDeleteRowsCommand());

        public ICommand InsertRowAboveCommand => _insertRowAboveCommand ?? (_insertRowAboveCommand = CreateInsertRowAboveCommand());
        public ICommand InsertRowBelowCommand => _insertRowBelowCommand ?? (_insertRowBelowCommand = CreateInsertRowBelowCommand());
        public ICommand InsertColumnLeftCommand => _insertColumnLeftCommand ?? (_insertColumnLeftCommand = CreateInsertColumnLeftCommand());
        public ICommand InsertColumnRightCommand => _insertColumnRightCommand ?? (_insertColumnRightCommand = CreateInsertColumnRightCommand());

        public LayoutTabViewModel(GridEditorViewModelBase parentViewModel, GridEditingContext editingContext) : base(parentViewModel, editingContext) { }

        /// <summary>
        /// Only the size galleries depend on the selection, so only they are told to re-read their
        /// selected item; galleries not yet created are skipped.
        /// </summary>
        protected override void OnSelectedCellsChanged(object sender, EventArgs e)
        {
            _columnSizes?.InvalidateSelectedItem();
            _rowSizes?.InvalidateSelectedItem();
        }

        /// <summary>
        /// Two items, "above" first; each item's command creates a ChangeSettingAction holding the
        /// getter, setter and that item's value, and can always run. The last argument gives the
        /// gallery the current TextAtTop value so it can mark the matching item.
        /// </summary>
        private GalleryViewModel<bool> CreateTextPositions()
        {
            return new GalleryViewModel<bool>(
                new[] { true, false }.Select(value => new GalleryItemViewModel<bool>(value,
                    value
                        ? StringTranslator.T("Label above picture", "Grid Editor")
                        : StringTranslator.T("Label below picture", "Grid Editor"),
                    new EditActionCommand(EditingContext, () =>
                            new ChangeSettingAction<bool>(() => ParentViewModel.GridSet.AppearanceSettings.TextAtTop,
                                v => ParentViewModel.GridSet.AppearanceSettings.TextAtTop = v,
                                value), () => true))),
                () => ParentViewModel.GridSet.AppearanceSettings.TextAtTop);
        }

        /// <summary>
        /// Same pattern as the label gallery, but ordered false then true so "Visible" comes first.
        /// </summary>
        private GalleryViewModel<bool> CreateHideEmptyCells()
        {
            return new GalleryViewModel<bool>(
                new[] { false, true }.Select(value => new GalleryItemViewModel<bool>(value,
                    value
                        ? StringTranslator.T("Hidden", "Grid Editor")
                        : StringTranslator.T("Visible", "Grid Editor"),
                    new EditActionCommand(EditingContext, () =>
                            new ChangeSettingAction<bool>(() => ParentViewModel.GridSet.AppearanceSettings.HideEmptyCells,
                                v => ParentViewModel.GridSet.AppearanceSettings.HideEmptyCells = v,
                                value), () => true))),
                () => ParentViewModel.GridSet.AppearanceSettings.HideEmptyCells);
        }

        /// <summary>
        /// The factory turns the chosen spacing into a ChangeSettingAction on the grid set's
        /// appearance settings, and the last lambda reports the current spacing.
        /// </summary>
        private EnumGalleryViewModel<GridSetSettings.CellSpacing> CreateCellSpacings()
        {
            return new EnumGalleryViewModel<GridSetSettings.CellSpacing>(EditingContext,
                cellSpacing =>
                    new ChangeSettingAction<GridSetSettings.CellSpacing>(
                        () => ParentViewModel.GridSet.AppearanceSettings.CellSpacing,
                        v => ParentViewModel.GridSet.AppearanceSettings.CellSpacing = v,
                        cellSpacing),
                () => ParentViewModel.GridSet.AppearanceSettings.CellSpacing);
        }

        /// <summary>
        /// The factory calls GetSelectedRowDefinitions when the action is created, so the action
        /// targets the rows selected at that moment. The current-value lambda yields one height per
        /// selected row, and these heights may differ.
        /// </summary>
        private EnumGalleryViewModel<ColumnRowSize> CreateRowSizes()
        {
            return new EnumGalleryViewModel<ColumnRowSize>(EditingContext,
                size => new ChangeRowSizeAction(size, GetSelectedRowDefinitions()),
                () => GetSelectedRowDefinitions().Select(x => x.Height));
        }

        /// <summary>
        /// Collects every row index covered by the selected cells, without duplicates, then keeps
        /// the row definitions at those indices. Example: a cell at row 1 with RowSpan 2 and a cell
        /// at row 2 with RowSpan 1 give {1, 2}, so definitions 1 and 2 are returned. The index list
        /// is built now, but the Where is deferred and runs on enumeration. No selection gives an
        /// empty sequence.
        /// </summary>
        private IEnumerable<RowDefinitionViewModel> GetSelectedRowDefinitions()
        {
            var distinctRows = ParentViewModel.SelectedCells.SelectMany(x => Enumerable.Range(x.Row, x.RowSpan))
                .Distinct().ToList();

            return ParentViewModel.EditingContext.Grid.RowDefinitions.Where((x, i) => distinctRows.Contains(i));
        }

        private EnumGalleryViewModel<ColumnRowSize> CreateColumnSizes()
        {
            return new EnumGalleryViewModel<ColumnRowSize>(EditingContext,
                size => new ChangeColumnSizeAction(size, GetSelectedColumnDefinitions()),
                () => GetSelectedColumnDefinitions().Select(x => x.Width));
        }

        /// <summary>
        /// Column counterpart of GetSelectedRowDefinitions, turning each cell's Column and
        /// ColumnSpan into the distinct column indices to keep.
        /// </summary>
        private IEnumerable<ColumnDefinitionViewModel> GetSelectedColumnDefinitions()
        {
            var distinctColumns = ParentViewModel.SelectedCells.SelectMany(x => Enumerable.Range(x.Column, x.ColumnSpan))
                .Distinct().ToList();

            return ParentViewModel.EditingContext.Grid.ColumnDefinitions.Where((x, i) => distinctColumns.Contains(i));
        }

        /// <summary>
        /// Builds a DeleteColumnAction from every column the selection covers and puts it in a
        /// group, so any orphaned-grid deletions the prompt adds sit in the same group. The command
        /// runs only with a selection that leaves at least one column: with 4 columns and a
        /// selection covering columns 0 to 3, 4 &lt; 4 is false and the command is disabled.
        /// </summary>
        private ICommand CreateDeleteColumnsCommand()
        {
            return new EditActionCommand(EditingContext, async () =>
                {
                    var action = new DeleteColumnAction(ParentViewModel.SelectedCells.SelectMany(x => Enumerable.Range(x.Column, x.ColumnSpan)));
                    var group = new GridEditActionGroup { action };

                    // Only cells lying wholly inside the deleted columns are offered: a cell
                    // spanning columns 2 and 3 is included only if both are deleted.
                    await JumpingGridHelper.PromptDeleteOrphanedGrids(ParentViewModel.Grid.Cells.Where(c => Enumerable.Range(c.Column, c.ColumnSpan).All(x => action.Columns.Contains(x))),
                        ParentViewModel.GridSet, group);

                    return (EditAction<IGridViewModel>)group;
                }, () => ParentViewModel.HasSelectedCells && ParentViewModel.SelectedCells.SelectMany(x => Enumerable.Range(x.Column, x.ColumnSpan)).Distinct().Count() < ParentViewModel.Grid.Cells.ColumnCount).WithNotifier(ParentViewModel, d => AddDisposable(d), x => x.SelectedCells).WithNotifier(ParentViewModel.Grid.Cells, AddDisposable, x => x.ColumnCount);
        }

        /// <summary>
        /// Row counterpart of the column delete: cells wholly inside the deleted rows are offered
        /// to the orphaned-grid prompt, and the command is disabled when the selection covers every
        /// row.
        /// </summary>
        private ICommand CreateDeleteRowsCommand()
        {
            return new EditActionCommand(EditingContext, async () =>
                {
                    var action = new DeleteRowAction(ParentViewModel.SelectedCells.SelectMany(x => Enumerable.Range(x.Row, x.RowSpan)));
                    var group = new GridEditActionGroup { action };

                    await JumpingGridHelper.PromptDeleteOrphanedGrids(ParentViewModel.Grid.Cells.Where(c => Enumerable.Range(c.Row, c.RowSpan).All(x => action.Rows.Contains(x))),
                        ParentViewModel.GridSet, group);

                    return (EditAction<IGridViewModel>)group;
                },
                () => ParentViewModel.HasSelectedCells && ParentViewModel.SelectedCells.SelectMany(x => Enumerable.Range(x.Row, x.RowSpan)).Distinct().Count() < ParentViewModel.Grid.Cells.RowCount)
                .WithNotifier(ParentViewModel, d => AddDisposable(d), x => x.SelectedCells).WithNotifier(ParentViewModel.Grid.Cells, AddDisposable, x => x.RowCount);
        }

        /// <summary>
        /// The selected cells are the reference for the new row's position, or every cell in the
        /// grid when nothing is selected; the selection is also passed on separately. The command
        /// is disabled once the grid has 20 rows, and the notifier re-checks this when RowCount
        /// changes.
        /// </summary>
        private ICommand CreateInsertRowAboveCommand()
        {
            return new EditActionCommand(EditingContext, () =>
            {
                var insertRowPosition = InsertRowColumnPosition.Before;
                var cells = ParentViewModel.HasSelectedCells ? ParentViewModel.SelectedCells : ParentViewModel.Grid.Cells.AsEnumerable();
                return new InsertRowAction(insertRowPosition, cells, ParentViewModel.SelectedCells);
            }, () => ParentViewModel.Grid.Cells.RowCount < 20)
            .WithNotifier(ParentViewModel.Grid.Cells, AddDisposable, x => x.RowCount);
        }

        /// <summary>
        /// Same as inserting above, but with the After position.
        /// </summary>
        private ICommand CreateInsertRowBelowCommand()
        {
            return new EditActionCommand(EditingContext, () =>
            {
                var insertRowPosition = InsertRowColumnPosition.After;
                var cells = ParentViewModel.HasSelectedCells ? ParentViewModel.SelectedCells : ParentViewModel.Grid.Cells.AsEnumerable();
                return new InsertRowAction(insertRowPosition, cells, ParentViewModel.SelectedCells);
            }, () => ParentViewModel.Grid.Cells.RowCount < 20)
            .WithNotifier(ParentViewModel.Grid.Cells, AddDisposable, x => x.RowCount);
        }

        /// <summary>
        /// The position is not fixed: GetLeft maps "left" through the flow direction of the grid
        /// set's language. Column insertion is disabled once the grid has 25 columns, and the
        /// notifier re-checks this when ColumnCount changes.
        /// </summary>
        private ICommand CreateInsertColumnLeftCommand()
        {
            return new EditActionCommand(EditingContext, () =>
            {
                var insertColumnPosition = InsertRowColumnPositionHelper.GetLeft(LocaleService.GetFlowDirection(ParentViewModel.GridSet.Settings.Language));
                var cells = ParentViewModel.HasSelectedCells ? ParentViewModel.SelectedCells : ParentViewModel.Grid.Cells.AsEnumerable();
                return new InsertColumnAction(insertColumnPosition, cells, ParentViewModel.SelectedCells);
            }, () => ParentViewModel.Grid.Cells.ColumnCount < 25)
            .WithNotifier(ParentViewModel.Grid.Cells, AddDisposable, x => x.ColumnCount);
        }

        /// <summary>
        /// Counterpart of inserting left, with GetRight mapping the side through the same language
        /// flow direction and the same 25-column limit.
        /// </summary>
        private ICommand CreateInsertColumnRightCommand()
        {
            return new EditActionCommand(EditingContext, () =>
            {
                var insertColumnPosition = InsertRowColumnPositionHelper.GetRight(LocaleService.GetFlowDirection(ParentViewModel.GridSet.Settings.Language));
                var cells = ParentViewModel.HasSelectedCells ? ParentViewModel.SelectedCells : ParentViewModel.Grid.Cells.AsEnumerable();
                return new InsertColumnAction(insertColumnPosition, cells, ParentViewModel.SelectedCells);
            }, () => ParentViewModel.Grid.Cells.ColumnCount < 25)
            .WithNotifier(ParentViewModel.Grid.Cells, AddDisposable, x => x.ColumnCount);
        }
    }
}
