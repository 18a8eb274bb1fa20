/*
 * Groups two int combo-box editors with a separator string between them. It has no Value of its
 * own; each part edits its own property.
 */
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class DualComboBoxCommandParameterEditorViewModel : CommandParameterEditorViewModelBase
    {
        public ComboBoxIntCommandParameterEditorViewModel Parameter1 { get; private set; }
        public ComboBoxIntCommandParameterEditorViewModel Parameter2 { get; private set; }
        public string Separator { get; private set; }

        /// <summary>
        /// The parts are stored as given. Editor and EditActionCreated on this object are not
        /// passed on to them.
        /// </summary>
        public DualComboBoxCommandParameterEditorViewModel(ComboBoxIntCommandParameterEditorViewModel parameter1, string separator, ComboBoxIntCommandParameterEditorViewModel parameter2)
        {
            Parameter1 = parameter1;
            Separator = separator;
            Parameter2 = parameter2;
        }
    }
}
