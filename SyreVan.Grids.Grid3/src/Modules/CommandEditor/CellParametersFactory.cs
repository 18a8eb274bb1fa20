/*
 * Maps each supported live-cell definition to a function that builds the view model for editing
 * its parameters. The map is filled once in the static constructor and read by CreateViewModel.
 * Keys are the shared Instance objects of the definition types, so a lookup only succeeds for
 * those instances or objects that compare equal to them. Some definitions share a view model type,
 * and two get a view model that takes no cell parameters.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor
{
    internal static class CellParametersFactory
    {
        /// <summary>
        /// Each entry takes the cell parameters model and the owning grid editor and returns a new
        /// view model on every call.
        /// </summary>
        private static readonly Dictionary<
            ILiveCellInfoDefinition,
            Func<CellParameters, GridEditorViewModelBase, LiveCellParametersViewModelBase>
        > _viewModelFabricators = new Dictionary<ILiveCellInfoDefinition, Func<CellParameters, GridEditorViewModelBase, LiveCellParametersViewModelBase>>();

        static CellParametersFactory()
        {
            _viewModelFabricators[EyeGazeMonitorLiveCellInfo.Instance] =
                (model, gridEditor) => new EyeGazeStyleParametersViewModel(model, gridEditor);

            _viewModelFabricators[EyeVisiblityLiveCellInfo.Instance] =
                (model, gridEditor) => new EyeVisibilityParametersViewModel(model, gridEditor);

            // The distance indicator reuses the gaze style view model rather than having a type of
            // its own.
            _viewModelFabricators[EyeGazeDistanceIndicatorLiveCellInfo.Instance] =
                (model, gridEditor) => new EyeGazeStyleParametersViewModel(model, gridEditor);

            _viewModelFabricators[EyeGazeDistanceLiveCellInfo.Instance] =
                (model, gridEditor) => new EyeGazeDistanceParametersViewModel(model, gridEditor);

            // Head angle and track status ignore the model argument and pass only the grid editor
            // on.
            _viewModelFabricators[EyeGazeHeadAngleLiveCellInfo.Instance] =
                (model, gridEditor) => new NoParametersViewModelBase(gridEditor);

            _viewModelFabricators[EyeGazeTrackStatusLiveCellInfo.Instance] =
                (model, gridEditor) => new NoParametersViewModelBase(gridEditor);
        }

        public static LiveCellParametersViewModelBase CreateViewModel(ILiveCellInfoDefinition liveCellInfo, CellParameters model, GridEditorViewModelBase gridEditor)
        {
            // The dictionary indexer throws KeyNotFoundException for a definition not registered
            // above; there is no fallback view model.
            return _viewModelFabricators[liveCellInfo].Invoke(model, gridEditor);
        }
    }
}
