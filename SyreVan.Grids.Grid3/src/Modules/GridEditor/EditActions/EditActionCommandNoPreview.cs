/*
 * Asynchronous delegate command with no preview: it awaits the action factory for the parameter
 * and hands the result straight to the editing context.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class EditActionCommandNoPreview<T> : AsyncDelegateCommand<T>
    {
        public EditActionCommandNoPreview(
            GridEditingContext editingContext, 
            Func<T, Task<EditAction<IGridViewModel>>> createEditActionCallback, 
            Func<T, bool> canExecuteMethod) 
            : base(async (x) =>
            {
                var action = await createEditActionCallback.Invoke(x);
                // The awaited action is passed on as is, with no null or IsEffective check here.
                editingContext.DoAction(action);
            }, canExecuteMethod)
        {
        }
    }
}
