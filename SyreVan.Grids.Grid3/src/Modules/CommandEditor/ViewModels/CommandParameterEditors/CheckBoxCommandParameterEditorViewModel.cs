/*
 * Boolean parameter editor bound through a property expression to a bool value; all behaviour
 * comes from the generic base.
 */
using System;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class CheckBoxCommandParameterEditorViewModel : CommandParameterEditorViewModel<bool>
    {
        public CheckBoxCommandParameterEditorViewModel(Expression<Func<bool>> propertyExpression)
            : base(propertyExpression)
        {
        }
    }
}
