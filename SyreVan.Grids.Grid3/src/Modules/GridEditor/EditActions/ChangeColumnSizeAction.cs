/*
 * Applies one shared width to a set of column view models as an undoable edit. The constructor
 * records each column's current width before anything changes. Execute writes the new size to
 * every column, and undo writes each recorded width back.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeColumnSizeAction : GridEditAction
    {
        private readonly Dictionary<ColumnDefinitionViewModel, ColumnRowSize> _columns;
        private readonly ColumnRowSize _newSize;


        public ChangeColumnSizeAction(ColumnRowSize size, IEnumerable<ColumnDefinitionViewModel> columnDefinitions)
        {
            // ToDictionary throws if the same column view model appears twice in the input.
            _columns = columnDefinitions.ToDictionary(x => x, x => x.Width);
            _newSize = size;
        }

        protected override void OnExecute()
        {
            foreach (var column in _columns)
            {
                column.Key.Width = _newSize;
            }
        }

        protected sealed override void OnUndo()
        {
            foreach (var column in _columns)
            {
                column.Key.Width = column.Value;
            }
        }

        public override bool IsEffective
        {
            get
            {
                // The edit has effect only if at least one recorded width differs from the new
                // size; an empty column set gives false.
                return _columns.Values.Any(x => x != _newSize);
            }
        }
    }
}
