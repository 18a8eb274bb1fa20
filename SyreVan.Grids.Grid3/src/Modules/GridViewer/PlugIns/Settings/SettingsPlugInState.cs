/*
 * Saved state of the settings plug-in: whether recording is allowed.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

public class SettingsPlugInState : GridViewerPlugInState
{
    public bool IsRecordingAllowed { get; set; }
}
