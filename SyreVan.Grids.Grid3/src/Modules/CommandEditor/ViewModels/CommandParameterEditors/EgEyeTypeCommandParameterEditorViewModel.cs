/*
 * Combo-box editor for an EyeVisiblityType command parameter. Its options come from ComboBoxHelper
 * over every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Access.LiveCells.EyeGazeMonitorLiveCell.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class EgEyeTypeCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<EyeVisiblityType>
    {
        #region Construction

        /// <summary>
        /// The expression must name a property on an owner that raises PropertyChanged.
        /// </summary>
        public EgEyeTypeCommandParameterEditorViewModel(Expression<Func<EyeVisiblityType>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<EyeVisiblityType>())
        {
        }
        #endregion
    }
}
