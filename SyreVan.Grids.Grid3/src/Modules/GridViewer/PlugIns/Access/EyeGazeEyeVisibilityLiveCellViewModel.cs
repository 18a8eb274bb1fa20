/*
 * Shows the visibility of one eye in a live cell. The eye is chosen once, from the cell
 * parameters, when the view model is built. Each advanced monitor frame then stores that eye's
 * visibility as the cell's info and, in positioning-guide appearance only, passes its quality to
 * the quality style, clearing it to null otherwise. Create replaces the supplied style with an
 * EyeGazeQualityStyleViewModel over the same base style and model.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

public class EyeGazeEyeVisibilityLiveCellViewModel : EyeGazeLiveCellViewModelBase
{

    private readonly EyeVisiblityType _eyeType;
    private EyeGazeQualityStyleViewModel QualityStyleViewModel => (EyeGazeQualityStyleViewModel)StyleContent;
    private EyeGazeAdvancedMonitorInfoContentViewModel MonitorInfoContent => (EyeGazeAdvancedMonitorInfoContentViewModel)CaptionAndImageContent;

    private EyeGazeEyeVisibilityLiveCellViewModel(IEyeGazeLiveCellStateProvider stateProvider, CellParametersViewModel cellParameters, EyeGazeQualityStyleViewModel style, ICellCommandsContentViewModel commandsContent, EyeGazeAdvancedMonitorInfoContentViewModel content)
        : base("Settings.EyeVisibility", stateProvider, style, commandsContent, content, cellParameters)
    {
        // Fixed for the cell's lifetime; with no parameters the left eye is shown.
        _eyeType = cellParameters != null ? EyeVisiblityLiveCellInfo.GetEyeType(cellParameters.Model) : EyeVisiblityType.Left;
    }

    protected override EventHandler<AdvancedFrameEventArgs> AdvancedFrameHandler => OnAdvancedMonitorFrame;

    private void OnAdvancedMonitorFrame(object sender, AdvancedFrameEventArgs e)
    {
        // Any eye type other than Left reads the right eye's value.
        MonitorInfoContent.Info = _eyeType == EyeVisiblityType.Left ? e.LeftEyeVisibility : e.RightEyeVisibility;
        // Example: in positioning-guide appearance the style gets the reading's quality; in any
        // other appearance it gets null.
        QualityStyleViewModel.Quality = UsePositioningGuideStyle ? MonitorInfoContent.Info.Quality : null;
    }

    public bool UsePositioningGuideStyle => CellParameters is not null && EyeGazeLiveCellInfoDefinitionBase.GetAppearance(CellParameters.Model) == EyeGazeMonitorAppearance.PositioningGuide;

    public static readonly LiveCellFabrication<AccessPlugIn> Create =
        (plugIn, parameters) =>
        {
            var cellParameters = CellParametersViewModel.Create(parameters.Model?.Parameters);
            var content = new EyeGazeAdvancedMonitorInfoContentViewModel(parameters.Model?.CaptionAndImage);
            var styleContent = new EyeGazeQualityStyleViewModel(parameters.Style.BasedOnCellStyle, parameters.Style.Model);
            return new EyeGazeEyeVisibilityLiveCellViewModel(plugIn, cellParameters, styleContent, parameters.Commands, content);
        };
}
