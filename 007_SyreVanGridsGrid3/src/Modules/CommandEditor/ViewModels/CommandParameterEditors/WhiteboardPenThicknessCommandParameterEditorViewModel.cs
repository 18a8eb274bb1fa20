using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard;
using SyreVan.Grids.Grid3.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class WhiteboardPenThicknessCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<WhiteboardPenThickness>
    {
        #region Construction

            public WhiteboardPenThicknessCommandParameterEditorViewModel(Expression<Func<WhiteboardPenThickness>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<WhiteboardPenThickness>())
        {
        }
        #endregion
    }
}
