/*
 * Combo-box editor for a ScrollMovementSize command parameter. It offers every value of that enum
 * through ComboBoxHelper.CreateComboOptions.
 */
using System;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Commands;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class ScrollMovementSizeCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<ScrollMovementSize>
    {
        #region Construction

        /// <summary>
        /// A fresh option collection is created for each editor. Edits pass through the base Value
        /// setter and become undoable actions when an Editor is set.
        /// </summary>
        public ScrollMovementSizeCommandParameterEditorViewModel(Expression<Func<ScrollMovementSize>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<ScrollMovementSize>())
        {
        }

        #endregion
    }
}
