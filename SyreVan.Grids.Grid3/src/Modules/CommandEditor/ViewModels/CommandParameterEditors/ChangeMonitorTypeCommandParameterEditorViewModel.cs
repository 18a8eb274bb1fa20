/*
 * Combo-box editor for a ChangeMonitorParameter command parameter. It lists every value of that
 * enum, built through ComboBoxHelper.CreateComboOptions.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Access.LiveCells.EyeGazeMonitorLiveCell.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class ChangeMonitorTypeCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<ChangeMonitorParameter>
    {
        #region Construction

        /// <summary>
        /// The option list is created anew for each editor.
        /// </summary>
        public ChangeMonitorTypeCommandParameterEditorViewModel(Expression<Func<ChangeMonitorParameter>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<ChangeMonitorParameter>())
        {
        }
        #endregion
    }
}
