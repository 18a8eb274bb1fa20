/*
 * Base for actions that switch off one property's override on a CellStyleContentViewModel. The
 * constructor snapshots the property through the abstract Value getter, executing clears the flag,
 * and undo writes the snapshot back and then sets the flag.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal abstract class CellStylePropertyClearOverrideEditAction : GridEditAction
    {
        private CellStyleContentViewModel _cellStyle;
        private object _oldValue;

        public CellStylePropertyClearOverrideEditAction(CellStyleContentViewModel cellStyle)
        {
            // Must be assigned before Value is read on the next line, because subclass getters go
            // through CellStyle.
            _cellStyle = cellStyle;
            _oldValue = Value;
        }

        protected CellStyleContentViewModel CellStyle => _cellStyle;

        internal abstract bool IsOverride { get; set; }
        protected abstract object Value { get; set; }

        /// <summary>
        /// Reads the live flag rather than a captured one, so it changes as soon as the action has
        /// executed.
        /// </summary>
        public override bool IsEffective => IsOverride;

        protected sealed override void OnExecute() => IsOverride = false;

        protected sealed override void OnUndo()
        {
            Value = _oldValue;
            IsOverride = true;
        }
    }
}
