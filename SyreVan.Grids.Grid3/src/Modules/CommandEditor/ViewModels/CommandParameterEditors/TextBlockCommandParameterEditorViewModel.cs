/*
 * Editor for a string command parameter, bound through the base Value property.
 */
using System;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class TextBlockCommandParameterEditorViewModel : CommandParameterEditorViewModel<string>
    {
        public TextBlockCommandParameterEditorViewModel(Expression<Func<string>> propertyExpression)
            : base(propertyExpression)
        {
        }
    }
}
