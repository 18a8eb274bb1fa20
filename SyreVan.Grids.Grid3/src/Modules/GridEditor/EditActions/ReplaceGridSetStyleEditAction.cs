/*
 * Undoable edit that points every cell based on one grid-set style at a replacement style, then
 * removes the original style from the grid set. Execute records the affected cells so that Undo
 * restores exactly those cells and adds the style back. The thumbnail list also reads that record,
 * so it has a value only after Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class ReplaceGridSetStyleEditAction : GridEditAction
    {
        private readonly GridSetStyleViewModel _style;
        /// <summary>
        /// Called when the edit runs rather than stored as a value, so the replacement is resolved
        /// at execute time.
        /// </summary>
        private readonly Func<GridSetStyleViewModel> _getReplacement;
        private List<CellViewModelBase> _cells;

        public static IEnumerable<CellViewModelBase> GetCellsBasedOnStyle(IGridSetViewModel gridSet, GridSetStyleViewModel style)
        {
            // Matches on Key rather than by reference, across every cell of every grid.
            return gridSet.Grids.GetEnumerable()
                .SelectMany(g => g.Cells)
                .Where(c => c.Content.StyleContent.BasedOnCellStyle.Key == style.Key);
        }

        /// <summary>
        /// Reads _cells, which is null until OnExecute has run.
        /// </summary>
        public override IEnumerable<string> InvalidatedThumbnails => _cells.Select(c => c.Grid.Name).Distinct();

        public ReplaceGridSetStyleEditAction(GridSetStyleViewModel style, Func<GridSetStyleViewModel> getReplacement)
        {
            _style = style;
            _getReplacement = getReplacement;
        }

        protected override void OnExecute()
        {
            var replacement = _getReplacement();
            // ToList takes a snapshot before the styles are reassigned; a lazy query evaluated
            // after the reassignment would find no matching cells.
            _cells = GetCellsBasedOnStyle(Target.GridSet, _style).ToList();

            foreach (var cell in _cells)
            {
                cell.Content.StyleContent.BasedOnCellStyle = replacement;
            }

            Target.GridSet.GridSetStyles.Remove(_style);
        }

        protected override void OnUndo()
        {
            // The style is added back before cells refer to it again, which reverses the order
            // used in OnExecute.
            Target.GridSet.GridSetStyles.Add(_style);

            foreach (var cell in _cells)
            {
                cell.Content.StyleContent.BasedOnCellStyle = _style;
            }
        }
    }
}
