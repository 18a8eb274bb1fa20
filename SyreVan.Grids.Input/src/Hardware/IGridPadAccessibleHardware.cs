/*
 * Builds the parts that GridPad accessible hardware needs: eye-gaze targets, a touch-buttons
 * connector, and a firmware configuration controller. The connector is tied to the target
 * provider, rest state, auditory feedback, input manager and target populator, and it takes an
 * optional highlight colour.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Connectors;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Hardware;

public interface IGridPadAccessibleHardware
{
    IReadOnlyCollection<ITarget> CreateEyeGazeTargets();
    IConnector CreateGridPadTouchButtonsConnector(ITargetProvider targetProvider,
        IRestStateService restStateService, IAuditoryFeedback auditoryFeedback,
        InputManager inputManager, Color? highlightColour, ProcessorTargetPopulator targetPopulator);
    /// <summary>
    /// The bool reports the outcome, and the controller comes back as an IDisposable through the
    /// out parameter.
    /// </summary>
    bool CreateFirmwareConfigController(InputManager inputManager, IRestStateService restStateService,
        out IDisposable disposable);
}
