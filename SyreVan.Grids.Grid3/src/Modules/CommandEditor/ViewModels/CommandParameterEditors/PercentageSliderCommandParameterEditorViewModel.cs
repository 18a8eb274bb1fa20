/*
 * Slider editor for an int percentage parameter. It adds no bounds or formats to the base Value
 * binding.
 */
using System;
using System.Linq.Expressions;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class PercentageSliderCommandParameterEditorViewModel : CommandParameterEditorViewModel<int>
    {
        public PercentageSliderCommandParameterEditorViewModel(Expression<Func<int>> propertyExpression)
            : base(propertyExpression)
        {
        }

    }
}
