namespace SyreVan.Grids.Storage.PlugIns.Access;

public enum TemporarySetting
{
    PointerDwell,
    PointerComputerControlDwell,
    PointerZoomMagnification,
    PointerZoomTime,
    TouchDwell,
    EyeGazeDwell,
    EyeGazeComputerControlDwell,
    EyeGazeZoomMagnification,
    EyeGazeZoomTime,
    ScanSpeed,
    PointerComputerControlAccess,
    EyeGazeComputerControlAccess,
    FastTyping,
    IlluminationMode
}
