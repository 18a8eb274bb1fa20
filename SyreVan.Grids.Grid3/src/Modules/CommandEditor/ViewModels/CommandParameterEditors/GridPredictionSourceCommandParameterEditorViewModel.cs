/*
 * Combo-box editor for a GridPredictionSource command parameter. It offers every value of that
 * enum, built through ComboBoxHelper.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class GridPredictionSourceCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<GridPredictionSource>
    {
        #region Construction

        /// <summary>
        /// The expression must name a property on an owner that raises PropertyChanged.
        /// </summary>
        public GridPredictionSourceCommandParameterEditorViewModel(Expression<Func<GridPredictionSource>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<GridPredictionSource>())
        {
        }
        #endregion
    }
}
