/*
 * Does the same getter and setter edit as ChangeSettingAction, but on a generic EditAction over a
 * target type and without tracking thumbnails. Execute captures the current value and then sets
 * the new one, and undo sets the captured value back.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeValueEditAction<TTarget,TValue> : EditAction<TTarget>
    {
        private readonly Func<TValue> _getValue;
        private readonly Action<TValue> _setValue;
        private TValue _originalValue;
        private TValue _newValue;

        public ChangeValueEditAction(Func<TValue> getValue, Action<TValue> setValue, TValue newValue)
        {
            _getValue = getValue;
            _setValue = setValue;
            _newValue = newValue;
        }

        protected override void OnExecute()
        {            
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
                // Effective when the live value differs from the new value, with null handled on
                // either side. For a non-nullable value type both null checks are false, so only
                // Equals decides.
                return (currentValue == null && _newValue != null) || (currentValue != null && !currentValue.Equals(_newValue));
            }
        }
    }
}
