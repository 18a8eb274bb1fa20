/*
 * Combo-box editor for an AutoContentPageDirection parameter. The caller supplies the options
 * instead of having them built from the whole enum, so the caller decides which directions appear.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class AutoContentPageDirectionCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<AutoContentPageDirection>
    {
        #region Construction

        /// <summary>
        /// The caller's collection is passed to the base as it is.
        /// </summary>
        public AutoContentPageDirectionCommandParameterEditorViewModel(Expression<Func<AutoContentPageDirection>> propertyExpression, ObservableCollection<EnumValueViewModel<AutoContentPageDirection>> items)
            : base(propertyExpression, items)
        {
        }
        #endregion
    }
}
