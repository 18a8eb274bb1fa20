/*
 * Groups several grid edit actions so they run and undo as one unit against a grid view model.
 * Just before the group runs, it captures the target's selected cells into SelectedCells. It
 * reports the target grid's name as the thumbnail it invalidates.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class GridEditActionGroup : EditActionGroup<IGridViewModel>, IGridEditAction
    {
        public bool ZoomedIn { get; set; }

        public GridEditActionGroup(IEnumerable<EditAction<IGridViewModel>> actions) : base(actions)
        {
        }

        public GridEditActionGroup()
        {
        }

        public Dictionary<EditableCellViewModel, CellSelectionType> SelectedCells { get; private set; }

        public virtual IEnumerable<string> InvalidatedThumbnails
        {
            // Yields a single name, that of the target grid; subclasses can override this to
            // report other thumbnails.
            get { yield return Target.Name; }
        }

        protected override void BeforeExecute(IGridViewModel target)
        {
            base.BeforeExecute(target);
            // Captured before any grouped action runs, so it holds the selection as it was before
            // the edit.
            SelectedCells = GridEditActionHelper.GetSelectedCells(Target);
        }
    }
}
