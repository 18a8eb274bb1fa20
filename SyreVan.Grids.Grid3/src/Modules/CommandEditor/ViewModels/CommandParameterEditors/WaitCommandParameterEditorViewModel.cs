/*
 * Combo-box editor for a CommandExecutionType parameter. It offers only None, Debounce and
 * DebounceTrailEdge.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class WaitCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<CommandExecutionType>
    {
        #region Construction

        /// <summary>
        /// Any other members of the enum are left out of the options on purpose through this
        /// explicit array.
        /// </summary>
        public WaitCommandParameterEditorViewModel(Expression<Func<CommandExecutionType>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions(new[] {
                CommandExecutionType.None,
                CommandExecutionType.Debounce,
                CommandExecutionType.DebounceTrailEdge }))
        {
        }

        #endregion
    }
}
