/*
 * Drives a distance indicator live cell from eye-gaze frames: each frame's normalized distance is
 * copied into the content view model, and the cell's appearance parameter decides whether the
 * positioning-guide style is used. Create builds the parameters and content from the stored cell
 * model and passes the style and commands through unchanged.
 */
using System;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public class EyeGazeDistanceIndicatorLiveCellViewModel : EyeGazeLiveCellViewModelBase
    {
        private DistanceIndicatorContentViewModel DistanceContent => (DistanceIndicatorContentViewModel)CaptionAndImageContent;

        public EyeGazeDistanceIndicatorLiveCellViewModel(IEyeGazeLiveCellStateProvider stateProvider, CellParametersViewModel cellParameters, CellStyleContentViewModel style, DistanceIndicatorContentViewModel content, ICellCommandsContentViewModel commandsContent = null)
            : base("Settings.DistanceIndicator", stateProvider, style, commandsContent, content, cellParameters)
        {
            // Called here so the style flag is set from the initial parameters rather than left at
            // false.
            OnParametersChanged();
        }

        protected override void OnParametersChanged()
        {
            // Without parameters the flag keeps its current value, which is false for a new cell.
            if (CellParameters is not null)
            {
                DistanceContent.UsePositioningGuideStyle = EyeGazeLiveCellInfoDefinitionBase.GetAppearance(CellParameters.Model) == EyeGazeMonitorAppearance.PositioningGuide;
            }
        }

        protected override EventHandler<FrameEventArgs> FrameHandler => OnFrameReceived;

        private void OnFrameReceived(object sender, FrameEventArgs e)
        {
            DistanceContent.NormalizedDistance = e.NormalizedDistance;
        }

        public static readonly LiveCellFabrication<AccessPlugIn> Create =
            (plugIn, parameters) =>
            {
                // parameters.Model may be null; the ?. then hands null parameters and caption on
                // to both constructors.
                var cellParameters = CellParametersViewModel.Create(parameters.Model?.Parameters);
                var content = new DistanceIndicatorContentViewModel(parameters.Model?.CaptionAndImage);
                return new EyeGazeDistanceIndicatorLiveCellViewModel(plugIn, cellParameters, parameters.Style, content, parameters.Commands);
            };
    }
}
