/*
 * Combo-box editor for an AddToWordListUnit command parameter. Its options are built from every
 * value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class AddToWordListUnitCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<AddToWordListUnit>
    {
        #region Construction

        /// <summary>
        /// The expression must name a property on an owner that raises PropertyChanged.
        /// </summary>
        public AddToWordListUnitCommandParameterEditorViewModel(Expression<Func<AddToWordListUnit>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<AddToWordListUnit>())
        {
        }
        #endregion

    }
}
