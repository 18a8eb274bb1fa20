/*
 * Pairs a display label with the parameter editor it captions. Both are fixed at construction, so
 * a row never changes its label or its editor.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels
{
    public class CellParameterViewModel : ViewModelBase
    {
        public string Label { get; }
        public CommandParameterEditorViewModelBase Parameter { get; }

        public CellParameterViewModel(string label, CommandParameterEditorViewModelBase parameter)
        {
            Label = label;
            Parameter = parameter;
        }
    }
}
