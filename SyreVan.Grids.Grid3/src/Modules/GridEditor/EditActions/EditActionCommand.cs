/*
 * ICommand that builds an edit action on demand, possibly asynchronously, and runs it through a
 * GridEditingContext, with preview support. Preview keeps the built action so CancelPreview can
 * undo it, and Execute always cancels any preview before building and running a fresh action.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class EditActionCommand : CommandBase, IPreviewCommand
    {
        private readonly GridEditingContext _editingContext;
        private readonly Func<Task<EditAction<IGridViewModel>>> _createEditActionCallback;
        private readonly Func<bool> _canExecuteMethod;
        private EditAction<IGridViewModel> _previewAction;

        /// <summary>
        /// Wraps a synchronous factory in a completed task so both constructors share one path.
        /// </summary>
        public EditActionCommand(GridEditingContext editingContext, Func<EditAction<IGridViewModel>> createEditActionCallback, Func<bool> canExecuteMethod = null)
			: this (editingContext, () => Task.FromResult(createEditActionCallback()), canExecuteMethod)
		{ 
		}
        
		public EditActionCommand(GridEditingContext editingContext, Func<Task<EditAction<IGridViewModel>>> createEditActionCallback, Func<bool> canExecuteMethod = null)
        {
            _editingContext = editingContext;
            _createEditActionCallback = createEditActionCallback;
            _canExecuteMethod = canExecuteMethod;
        }

        public override bool CanExecute(object parameter)
        {
            // With no predicate the command is always executable.
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        public override async void Execute(object parameter)
        {
            // Any preview is undone first, so the real action starts from unpreviewed state.
            CancelPreview();
            var action = await _createEditActionCallback();
            // Null and ineffective actions are skipped, since EditAction.Execute would throw on an
            // ineffective one.
            if (action != null && action.IsEffective)
            {
                _editingContext.DoAction(action);
            }
        }

        public async void Preview(object parameter)
        {
            _previewAction = await _createEditActionCallback();
            if (_previewAction != null && _previewAction.IsEffective)
            {
                _editingContext.DoPreview(_previewAction);
            }
            else
            {
                // Cleared so a later CancelPreview has nothing to undo.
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
