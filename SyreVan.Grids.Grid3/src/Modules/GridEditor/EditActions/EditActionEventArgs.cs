/*
 * Carries one edit action to event handlers, with two flags fixed at construction: whether the
 * action is being undone and whether it is only a preview. Nothing can change them afterwards.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class EditActionEventArgs<T> : EventArgs
    {
        private readonly EditAction<T> _editAction;
        private readonly bool _isUndo;
        private readonly bool _isPreview;

        public EditAction<T> EditAction
        {
            get { return _editAction; }
        }

        public bool IsUndo
        {
            get { return _isUndo; }
        }

        public bool IsPreview
        {
            get { return _isPreview; }
        }

        public EditActionEventArgs(EditAction<T> editAction, bool undoAction, bool isPreview)
        {
            _editAction = editAction;
            _isUndo = undoAction;
            _isPreview = isPreview;
        }
    }
}
