/*
 * Combo-box editor for a WhiteboardPenColour command parameter. It lists every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class WhiteboardPenColourCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<WhiteboardPenColour>
    {
        #region Construction

            /// <summary>
            /// Options are built fresh through ComboBoxHelper for each instance.
            /// </summary>
            public WhiteboardPenColourCommandParameterEditorViewModel(Expression<Func<WhiteboardPenColour>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<WhiteboardPenColour>())
        {
        }
        #endregion
    }
}
