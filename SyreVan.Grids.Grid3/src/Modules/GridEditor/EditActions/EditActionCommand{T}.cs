/*
 * Parameter-typed edit command that is always executable. It builds the action synchronously from
 * the parameter cast to T. Preview keeps an effective action for CancelPreview to undo, and
 * Execute first cancels any preview, then runs a fresh action.
 */
using System;

using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class EditActionCommand<T> : CanAlwaysExecuteCommand, IPreviewCommand
    {
        private readonly GridEditingContext _editingContext;
        private readonly Func<T, EditAction<IGridViewModel>> _createEditActionCallback;
        private EditAction<IGridViewModel> _previewAction;

        public EditActionCommand(GridEditingContext editingContext, Func<T, EditAction<IGridViewModel>> createEditActionCallback)
        {
            _editingContext = editingContext;
            _createEditActionCallback = createEditActionCallback;
        }

        public override void Execute(object parameter)
        {
            CancelPreview();
            // The parameter is cast directly to T, so a parameter of another type throws here.
            _editingContext.DoAction(_createEditActionCallback((T) parameter));
        }

        public void Preview(object parameter)
        {
            _previewAction = _createEditActionCallback((T)parameter);
            // An ineffective action is not previewed and is dropped, leaving nothing to cancel.
            if (_previewAction.IsEffective)
            {
                _editingContext.DoPreview(_previewAction);
            }
            else
            {
                _previewAction = null;
            }
        }

        public void CancelPreview()
        {
            if (_previewAction != null)
            {
                _editingContext.UndoPreview(_previewAction);
                _previewAction = null;
            }
        }
    }
}
