/*
 * Combo-box editor for a SetValueOptions parameter. The caller supplies the options, so it can
 * limit which members are offered.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class SetValueOptionsCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<SetValueOptions>
    {
        #region Construction

        /// <summary>
        /// The items collection goes to the base unchanged.
        /// </summary>
        public SetValueOptionsCommandParameterEditorViewModel(Expression<Func<SetValueOptions>> propertyExpression, ObservableCollection<EnumValueViewModel<SetValueOptions>> items)
            : base(propertyExpression, items)
        {
        }
        #endregion
    }
}
