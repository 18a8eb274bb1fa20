/*
 * Base for edit actions on a grid. Each time the action starts, it records which editable cells
 * were selected and how. By default it names the target grid as the one whose thumbnail must be
 * refreshed.
 */
using System.Collections.Generic;

using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public abstract class GridEditAction : EditAction<IGridViewModel>, IGridEditAction
    {
        public Dictionary<EditableCellViewModel, CellSelectionType> SelectedCells { get; private set; }

        public virtual IEnumerable<string> InvalidatedThumbnails
        {
            // Reads Target, so it is meaningful only after the action has started.
            get { yield return Target.Name; }
        }
        
        public bool ZoomedIn { get; set; }

        /// <summary>
        /// Each access returns a new instance, not a shared one.
        /// </summary>
        public static GridEditAction None => new NoEditAction();

        protected override void BeforeExecute(IGridViewModel target)
        {
            base.BeforeExecute(target);
            // The selection snapshot runs after the base has set Target, because the helper reads
            // it.
            SelectSelectedCells();
        }

        private void SelectSelectedCells()
        {
            SelectedCells = GridEditActionHelper.GetSelectedCells(Target);
        }

        private class NoEditAction : GridEditAction
        {
            protected override void OnExecute()
            {
            }

            protected override void OnUndo()
            {
            }
        }
    }
}
