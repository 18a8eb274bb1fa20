/*
 * Applies one shared height to a set of row view models as an undoable edit. The constructor
 * records each row's current height before anything changes. Execute writes the new size to every
 * row, and undo writes each recorded height back.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeRowSizeAction : GridEditAction
    {
        private readonly Dictionary<RowDefinitionViewModel, ColumnRowSize> _rows;
        private readonly ColumnRowSize _newSize;


        public ChangeRowSizeAction(ColumnRowSize size, IEnumerable<RowDefinitionViewModel> rowDefinitions)
        {
            // ToDictionary throws if the same row view model appears twice.
            _rows = rowDefinitions.ToDictionary(x => x, x => x.Height);
            _newSize = size;
        }

        protected override void OnExecute()
        {
            foreach (var row in _rows)
            {
                row.Key.Height = _newSize;
            }
        }

        protected sealed override void OnUndo()
        {
            foreach (var row in _rows)
            {
                row.Key.Height = row.Value;
            }
        }

        public override bool IsEffective
        {
            get
            {
                // The edit has effect if any recorded height differs from the new size. An empty
                // row set gives false.
                return _rows.Any(x => x.Value != _newSize);
            }
        }
    }
}
