/*
 * Base for live cell parameter screens. Subclasses call AddItem from their constructors, and each
 * call appends a labelled row to Parameters. Rows keep the order they were added, base class rows
 * before subclass rows, and none are removed.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels
{
    public abstract class LiveCellParametersViewModelBase : ViewModelBase
    {
        private readonly GridEditorViewModelBase _editor;

        /// <summary>
        /// A collection of property editing view models.
        /// </summary>
        public IEnumerable<CellParameterViewModel> Parameters => _parameters;
        private readonly List<CellParameterViewModel> _parameters = new List<CellParameterViewModel>();

        protected LiveCellParametersViewModelBase(GridEditorViewModelBase editor)
        {
            _editor = editor;
        }
        
        /// <summary>
        /// Hands the grid editor to the parameter editor before wrapping it, so every row's editor
        /// gets this screen's grid editor.
        /// </summary>
        protected void AddItem(string label, CommandParameterEditorViewModelBase parameterViewModel)
        {
            parameterViewModel.Editor = _editor;
            _parameters.Add(new CellParameterViewModel(label, parameterViewModel));
        }
    }
}
