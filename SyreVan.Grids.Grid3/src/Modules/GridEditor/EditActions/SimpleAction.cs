/*
 * Generic undoable edit built from delegates supplied by the caller. One delegate applies the
 * change; the other restores a value of type T captured at construction. Execute and undo each
 * have a preview variant that calls the same delegates with the flag set to true. The first
 * constructor adapts delegates that take no flag by discarding it.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class SimpleAction<T> : GridEditAction
    {
        /// <summary>
        /// Fixed at construction, so every undo, preview or real, receives this same value.
        /// </summary>
        private readonly T _originalValue;
        private readonly Action<bool> _execute;
        private readonly Action<T, bool> _undo;
        /// <summary>
        /// Returned exactly as given, null included; a lazy sequence is enumerated again each time
        /// it is read.
        /// </summary>
        private readonly IEnumerable<string> _invalidatedThumbnails;

        public override IEnumerable<string> InvalidatedThumbnails => _invalidatedThumbnails;

        /// <summary>
        /// With these wrappers a preview and a real run do exactly the same thing.
        /// </summary>
        public SimpleAction(T originalValue, Action execute, Action<T> undo, IEnumerable<string> invalidatedThumbnails)
            : this(
                originalValue,
                (isPreview) => { execute(); },
                (value, isPreview) => { undo(value); },
                invalidatedThumbnails)
        {
        }

        public SimpleAction(T originalValue, Action<bool> execute, Action<T, bool> undo, IEnumerable<string> invalidatedThumbnails)
        {
            _originalValue = originalValue;
            _execute = execute;
            _undo = undo;
            _invalidatedThumbnails = invalidatedThumbnails;
        }

        protected override void OnExecute()
        {
            _execute(false);
        }

        protected override void OnExecutePreview()
        {
            _execute(true);
        }

        protected override void OnUndo()
        {
            _undo(_originalValue, false);
        }

        protected override void OnUndoPreview()
        {
            _undo(_originalValue, true);
        }
    }
}
