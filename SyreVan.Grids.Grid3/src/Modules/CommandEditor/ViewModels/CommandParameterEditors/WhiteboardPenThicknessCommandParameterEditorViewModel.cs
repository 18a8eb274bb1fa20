/*
 * Combo-box editor for a WhiteboardPenThickness command parameter, listing every value of that
 * enum. A using alias inside the namespace fixes which WhiteboardPenThickness is meant, taking the
 * one under CommandDefinitions.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    using WhiteboardPenThickness = SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions.WhiteboardPenThickness;
    public class WhiteboardPenThicknessCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<WhiteboardPenThickness>
    {
        #region Construction

            /// <summary>
            /// The option list is built from every value of the aliased type.
            /// </summary>
            public WhiteboardPenThicknessCommandParameterEditorViewModel(Expression<Func<WhiteboardPenThickness>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<WhiteboardPenThickness>())
        {
        }
        #endregion
    }
}
