/*
 * Integer parameter editor bound through a property expression to an int value; all behaviour
 * comes from the generic base.
 */
using System;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class CircleSliderCommandParameterEditorViewModel : CommandParameterEditorViewModel<int>
    {
        public CircleSliderCommandParameterEditorViewModel(Expression<Func<int>> propertyExpression)
            : base(propertyExpression)
        {
        }
    }
}
