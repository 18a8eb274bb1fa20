/*
 * Combo-box editor for a command parameter of type AccessibleMessageBoxButtons. It offers every
 * value that EnumUtility.GetValues returns for that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class AccessibleMessageBoxButtonsCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<AccessibleMessageBoxButtons>
    {
        #region Construction

        /// <summary>
        /// Each editor instance builds its own fresh option list.
        /// </summary>
        public AccessibleMessageBoxButtonsCommandParameterEditorViewModel(Expression<Func<AccessibleMessageBoxButtons>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<AccessibleMessageBoxButtons>())
        {
        }

        #endregion
    }
}
