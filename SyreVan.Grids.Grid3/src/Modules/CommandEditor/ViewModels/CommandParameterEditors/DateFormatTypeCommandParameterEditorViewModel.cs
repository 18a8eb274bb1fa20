/*
 * Combo-box editor for a DateFormatType command parameter. It offers every value of that enum,
 * built by ComboBoxHelper.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Clock;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class DateFormatTypeCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<DateFormatType>
    {
        #region Construction

        /// <summary>
        /// The option list is created fresh for each instance.
        /// </summary>
        public DateFormatTypeCommandParameterEditorViewModel(Expression<Func<DateFormatType>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<DateFormatType>())
        {
        }

        #endregion
    }
}
