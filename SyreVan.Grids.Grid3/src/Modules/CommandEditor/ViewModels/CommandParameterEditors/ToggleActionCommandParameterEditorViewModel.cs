/*
 * Combo-box editor for a ToggleAction parameter. The values offered are the ones the caller
 * passes, not the whole enum.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class ToggleActionCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<ToggleAction>
    {
        #region Construction

        /// <summary>
        /// The values are wrapped by the ComboBoxHelper overload that takes an explicit sequence.
        /// </summary>
        public ToggleActionCommandParameterEditorViewModel(Expression<Func<ToggleAction>> propertyExpression, IEnumerable<ToggleAction> values)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions(values))
        {
        }

        #endregion
    }
}
