/*
 * Base for eye-gaze live cell parameter screens. It keeps the CellParameters model and adds an
 * Appearance row, which therefore comes first in every subclass's parameter list.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Translation;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels
{
    public class EyeGazeStyleParametersViewModel : LiveCellParametersViewModelBase
    {
        /// <summary>
        /// Protected so subclasses can read and write their own settings on the same model.
        /// </summary>
        protected readonly CellParameters _model;

        public EyeGazeStyleParametersViewModel(CellParameters model, GridEditorViewModelBase editor) : base(editor)
        {
            _model = model;
            AddItem(StringTranslator.T("Appearance", "Grid Editor"), new EgLiveCellAppearanceCommandParameterEditorViewModel(() => Appearance));
        }


        /// <summary>
        /// Storage is delegated to EyeGazeLiveCellInfoDefinitionBase on the model; the setter
        /// writes before notifying, so a refreshed view reads the new value.
        /// </summary>
        public EyeGazeMonitorAppearance Appearance
        {
            get => EyeGazeLiveCellInfoDefinitionBase.GetAppearance(_model);
            set
            {
                EyeGazeLiveCellInfoDefinitionBase.SetAppearance(_model, value);
                NotifyOfPropertyChange(nameof(Appearance));
            }
        }
    }
}
