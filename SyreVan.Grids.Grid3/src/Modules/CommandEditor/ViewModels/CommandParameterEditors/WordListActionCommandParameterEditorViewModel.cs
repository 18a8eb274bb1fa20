/*
 * Combo-box editor for a WordListAction command parameter. It offers every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class WordListActionCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<WordListAction>
    {
        #region Construction

        /// <summary>
        /// The option list is built fresh for each instance.
        /// </summary>
        public WordListActionCommandParameterEditorViewModel(Expression<Func<WordListAction>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<WordListAction>())
        {
        }
        #endregion
    }
}
