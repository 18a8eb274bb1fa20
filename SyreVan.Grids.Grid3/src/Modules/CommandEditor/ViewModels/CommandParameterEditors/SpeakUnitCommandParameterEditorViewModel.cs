/*
 * Combo-box editor for a SpeakUnit command parameter. It lists every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class SpeakUnitCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<SpeakUnit>
    {
        #region Construction

        /// <summary>
        /// Options are built anew through ComboBoxHelper for each editor instance.
        /// </summary>
        public SpeakUnitCommandParameterEditorViewModel(Expression<Func<SpeakUnit>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<SpeakUnit>())
        {
        }
        #endregion
    }
}
