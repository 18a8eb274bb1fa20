/*
 * Adds a selected-eye row for eye-visibility live cells, listed after the Appearance row inherited
 * from the base class.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Translation;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels
{
    public class EyeVisibilityParametersViewModel : EyeGazeStyleParametersViewModel
    {
        public EyeVisibilityParametersViewModel(CellParameters model, GridEditorViewModelBase editor) : base(model, editor)
        {
            AddItem(StringTranslator.T("Selected eye", "Grid Editor"), new EgEyeTypeCommandParameterEditorViewModel(() => EyeType));
        }

        /// <summary>
        /// The eye type is stored only on the CellParameters model through
        /// EyeVisiblityLiveCellInfo; the setter writes first and then notifies.
        /// </summary>
        public EyeVisiblityType EyeType
        { 
            get => EyeVisiblityLiveCellInfo.GetEyeType(_model);
            set
            {
                EyeVisiblityLiveCellInfo.SetEyeType(_model, value);
                NotifyOfPropertyChange(nameof(EyeType));
            }
        }
    }
}
