/*
 * Combo-box editor for a MonitorDistanceUnit parameter. It lists every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Framework.Util;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class EgDistanceUnitCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<MonitorDistanceUnit>
    {
        #region Construction

        /// <summary>
        /// The option list is built fresh for each instance.
        /// </summary>
        public EgDistanceUnitCommandParameterEditorViewModel(Expression<Func<MonitorDistanceUnit>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<MonitorDistanceUnit>())
        {
        }

        #endregion
    }
}
