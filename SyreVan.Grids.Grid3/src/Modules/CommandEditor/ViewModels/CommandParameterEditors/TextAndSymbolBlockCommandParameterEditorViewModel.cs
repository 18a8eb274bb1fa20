/*
 * Editor for a TextAndSymbol command parameter. It adds nothing to the base Value binding.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class TextAndSymbolBlockCommandParameterEditorViewModel : CommandParameterEditorViewModel<TextAndSymbol>
    {
        public TextAndSymbolBlockCommandParameterEditorViewModel(Expression<Func<TextAndSymbol>> propertyExpression)
            : base(propertyExpression)
        {
        }
    }
}
