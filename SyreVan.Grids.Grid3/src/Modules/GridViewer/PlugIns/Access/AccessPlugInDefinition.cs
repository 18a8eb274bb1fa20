/*
 * Describes the access plug-in: its ID, the product sets it is offered in and the eye-gaze live
 * cells it can show, and builds an AccessPlugIn for a grid viewer on request. Each live cell info
 * is paired with the Create factory of its view model.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

public class AccessPlugInDefinition : PlugInDefinitionBase<AccessPlugIn>
{
    internal const EnabledPlugInSet _availablePlugInSet =
        EnabledPlugInSet.Desktop |
        EnabledPlugInSet.Medicare |
        EnabledPlugInSet.MedicareBionics;

    public override string ID { get; } = "SettingsAccess";

    public AccessPlugInDefinition()
    {
        // Seven live cells are registered; each factory gets the AccessPlugIn and passes it on as
        // the cell's state provider.
        RegisterLiveCell(EyeGazeMonitorLiveCellInfo.Instance, EyeGazeMonitorLiveCellViewModel.Create);
        RegisterLiveCell(EyeGazeDistanceLiveCellInfo.Instance, EyeGazeDistanceLiveCellViewModel.Create);
        RegisterLiveCell(EyeGazeHeadAngleLiveCellInfo.Instance, EyeGazeHeadAngleLiveCellViewModel.Create);
        RegisterLiveCell(EyeVisiblityLiveCellInfo.Instance, EyeGazeEyeVisibilityLiveCellViewModel.Create);
        RegisterLiveCell(EyeGazeTrackStatusLiveCellInfo.Instance, EyeGazeTrackStatusLiveCellViewModel.Create);
        RegisterLiveCell(EyeGazeDistanceIndicatorLiveCellInfo.Instance, EyeGazeDistanceIndicatorLiveCellViewModel.Create);
        RegisterLiveCell(SetIlluminationModeLiveCellInfo.Instance, SetIlluminationModeContentViewModel.Create);
        // One AccessCommandHandler instance serves as both CommandHandler and
        // ExplorerCommandHandler.
        CommandHandler = ExplorerCommandHandler = new AccessCommandHandler(this);
    }

    public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
    {
        // A new AccessPlugIn is built on every call.
        return new AccessPlugIn(this, gridViewer);
    }

    public override EnabledPlugInSet AvailablePlugInSet => _availablePlugInSet;
}
