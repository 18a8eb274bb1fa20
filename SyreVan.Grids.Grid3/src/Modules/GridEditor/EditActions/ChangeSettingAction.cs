/*
 * Changes one value through a getter and setter pair as an undoable edit, and reports which
 * thumbnail paths the change invalidates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeSettingAction<T> : GridEditAction
    {
        private readonly Func<T> _getValue;
        private readonly Action<T> _setValue;
        private T _originalValue;
        private T _newValue;
        private readonly IEnumerable<string> _invalidatedThumbnails;

        public override IEnumerable<string> InvalidatedThumbnails => _invalidatedThumbnails;

        /// <summary>
        /// A single path is wrapped in a one-element array for the main constructor.
        /// </summary>
        public ChangeSettingAction(Func<T> getter, Action<T> setter, T newValue, string objectPath)
            : this(getter, setter, newValue, new[] { objectPath })
        {
        }

        public ChangeSettingAction(Func<T> getter, Action<T> setter, T newValue, IEnumerable<string> objectPath = null)
        {
            _getValue = getter;
            _setValue = setter;
            _newValue = newValue;
            // A null path collection becomes an empty sequence, so InvalidatedThumbnails is never
            // null.
            _invalidatedThumbnails = objectPath ?? Enumerable.Empty<string>();
        }

        protected override void OnExecute()
        {            
            // The original value is read at execute time, not at construction. Undo therefore
            // restores the value that was present just before the latest execute.
            _originalValue = _getValue();
            _setValue(_newValue);
        }

        protected override void OnUndo()
        {
            _setValue(_originalValue);
        }

        public override bool IsEffective
        {
            get
            {
                var currentValue = _getValue();
                // Compares the live value with the new value and handles null on either side. Null
                // against null gives false, and "a" against "b" gives true. Right after execute,
                // this returns false, because the getter then yields the new value.
                return (currentValue == null && _newValue != null) || (currentValue != null && !currentValue.Equals(_newValue));
            }
        }
    }
}
