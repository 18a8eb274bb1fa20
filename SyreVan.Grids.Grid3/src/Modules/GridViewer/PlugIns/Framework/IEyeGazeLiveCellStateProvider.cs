/*
 * Exposes a settable current eye-gaze monitor type.
 */
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public interface IEyeGazeLiveCellStateProvider
{
    EyeGazeMonitorType CurrentMonitorType { get; set; }

}
