/*
 * Combo-box editor for choosing a grid set style. Both the options and the bound Value are
 * GridSetStyleViewModel objects, and the caller supplies the options.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class StyleComboBoxCommandParameterEditorViewModel : ComboBoxCommandParameterEditorViewModelBase<GridSetStyleViewModel, GridSetStyleViewModel>
    {
        public StyleComboBoxCommandParameterEditorViewModel(Expression<Func<GridSetStyleViewModel>> propertyExpression, ObservableCollection<GridSetStyleViewModel> items)
            : base(propertyExpression, items) { }
    }
}
