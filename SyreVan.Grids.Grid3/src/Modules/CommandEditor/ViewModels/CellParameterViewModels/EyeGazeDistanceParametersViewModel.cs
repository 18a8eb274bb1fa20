/*
 * Adds a distance unit row to the eye-gaze style parameters. The base constructor has already
 * added the Appearance row, so Unit is listed after it.
 */
using SyreVan.EyeGaze.Monitor;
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
    public class EyeGazeDistanceParametersViewModel : EyeGazeStyleParametersViewModel
    {
        public EyeGazeDistanceParametersViewModel(CellParameters model, GridEditorViewModelBase editor) : base(model, editor)
        {
            AddItem(StringTranslator.T("Unit", "Grid Editor"), new EgDistanceUnitCommandParameterEditorViewModel(() => Unit));
        }

        /// <summary>
        /// Reads and writes the unit directly on the CellParameters model through
        /// EyeGazeDistanceLiveCellInfo and keeps no copy; the setter writes first and then
        /// notifies.
        /// </summary>
        public MonitorDistanceUnit Unit
        { 
            get => EyeGazeDistanceLiveCellInfo.GetUnit(_model);
            set
            {
                EyeGazeDistanceLiveCellInfo.SetUnit(_model, value);
                NotifyOfPropertyChange(nameof(Unit));
            }
        }
    }
}
