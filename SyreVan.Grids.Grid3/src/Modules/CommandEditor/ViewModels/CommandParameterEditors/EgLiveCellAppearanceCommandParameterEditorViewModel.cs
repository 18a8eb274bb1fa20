/*
 * Combo-box editor for an EyeGazeMonitorAppearance parameter. It offers every value of that enum
 * as an option.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class EgLiveCellAppearanceCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<EyeGazeMonitorAppearance>
    {
        #region Construction

        /// <summary>
        /// Options are built anew through ComboBoxHelper for each instance.
        /// </summary>
        public EgLiveCellAppearanceCommandParameterEditorViewModel(Expression<Func<EyeGazeMonitorAppearance>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<EyeGazeMonitorAppearance>())
        {
        }
        #endregion
    }
}
