/*
 * Shows the head angle reported by each advanced monitor frame in a live cell. Unlike the distance
 * and eye-visibility cells, it keeps the style it is given and sets no quality, so its look does
 * not follow the reading. Create builds the parameters and content from the stored cell model.
 */
using System;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

public class EyeGazeHeadAngleLiveCellViewModel : EyeGazeLiveCellViewModelBase
{
    private EyeGazeAdvancedMonitorInfoContentViewModel MonitorInfoContent => (EyeGazeAdvancedMonitorInfoContentViewModel)CaptionAndImageContent;
    private EyeGazeHeadAngleLiveCellViewModel(IEyeGazeLiveCellStateProvider stateProvider, CellParametersViewModel cellParameters, CellStyleContentViewModel style, ICellCommandsContentViewModel commandsContent, EyeGazeAdvancedMonitorInfoContentViewModel content)
            : base("Settings.HeadAngle", stateProvider, style, commandsContent, content, cellParameters)
    {
    }

    protected override EventHandler<AdvancedFrameEventArgs> AdvancedFrameHandler => OnAdvancedMonitorFrame;

    private void OnAdvancedMonitorFrame(object sender, AdvancedFrameEventArgs e)
    {
        // Each frame replaces the previous reading; nothing is kept between frames.
        MonitorInfoContent.Info = e.HeadAngle;
    }

    public static readonly LiveCellFabrication<AccessPlugIn> Create =
        (plugIn, parameters) =>
        {
            // parameters.Model may be null, in which case null parameters and caption go to the
            // constructors.
            var cellParameters = CellParametersViewModel.Create(parameters.Model?.Parameters);
            var content = new EyeGazeAdvancedMonitorInfoContentViewModel(parameters.Model?.CaptionAndImage);
            return new EyeGazeHeadAngleLiveCellViewModel(plugIn, cellParameters, parameters.Style, parameters.Commands, content);
        };
}
