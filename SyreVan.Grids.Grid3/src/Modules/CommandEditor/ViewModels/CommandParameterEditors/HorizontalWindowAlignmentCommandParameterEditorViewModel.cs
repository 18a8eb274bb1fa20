/*
 * Combo-box editor for a HorizontalAlignment parameter that places a window. It lists every value
 * of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Commands;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class HorizontalWindowAlignmentCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<HorizontalAlignment>
    {
        #region Construction

        /// <summary>
        /// Options are built fresh through ComboBoxHelper for each instance.
        /// </summary>
        public HorizontalWindowAlignmentCommandParameterEditorViewModel(Expression<Func<HorizontalAlignment>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<HorizontalAlignment>())
        {
        }
        #endregion
    }
}
