/*
 * Base for actions that set one style property to a new value. The constructor captures the
 * current override flag and value through the abstract members. Execute first clears the override
 * and then checks what Value now reports. Only if that differs from the new value does it turn the
 * override back on and write the value. Undo restores the old value and then the old flag.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public abstract class CellStylePropertyEditAction : GridEditAction
    {
        private readonly ICellStyle _cellStyle;
        private readonly object _newValue;
        private readonly object _oldValue;
        private readonly bool _oldIsOverride;

        protected CellStylePropertyEditAction(ICellStyle cellStyle, object newValue)
        {
            // Assigned first because IsOverride and Value in subclasses go through CellStyle.
            _cellStyle = cellStyle;
            _oldIsOverride = IsOverride;
            _oldValue = Value;
            _newValue = newValue;
        }

        protected ICellStyle CellStyle => _cellStyle;

        protected abstract bool IsOverride { get; set; }
        protected abstract object Value { get; set; }

        protected sealed override void OnExecute()
        {
            // If the value read after the flag is cleared already equals the new value, the flag
            // stays off and nothing is written. For example, a value of 14 read back with a
            // requested 14 gives no override.
            IsOverride = false;
            if (!Value.Equals(_newValue))
            {
                IsOverride = true;
                Value = _newValue;
            }
        }

        protected sealed override void OnUndo()
        {
            Value = _oldValue;
            IsOverride = _oldIsOverride;
        }

        /// <summary>
        /// Overridden to return whether the cell style is effective (not based on IsOverride).
        /// </summary>
        /// <seealso cref="GridEditAction.IsEffective" />
        public override bool IsEffective => !_oldValue.Equals(_newValue);
    }
}
