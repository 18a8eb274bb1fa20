/*
 * Combo-box editor for an AddToWordListAction command parameter. Its options are built by
 * ComboBoxHelper.CreateComboOptions from all values of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class AddToWordListActionCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<AddToWordListAction>
    {
        #region Construction

        /// <summary>
        /// The expression must pass the checks in the CommandParameterEditorViewModel constructor.
        /// </summary>
        public AddToWordListActionCommandParameterEditorViewModel(Expression<Func<AddToWordListAction>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<AddToWordListAction>())
        {
        }
        #endregion

    }
}
