using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

/// <summary>
/// Definition of a special live cell that displays the eye gaze monitor.
/// </summary>
public class EyeGazeMonitorLiveCellInfo : EyeGazeLiveCellInfoDefinitionBase
{
    private EyeGazeMonitorLiveCellInfo() { }

    /// <summary>
    /// An instance of this class.
    /// </summary>
    public static readonly EyeGazeMonitorLiveCellInfo Instance = new();

    /// <summary>
    /// A string uniquely identifying this class in the context of its command category.
    /// </summary>
    public override string CellSubType => "Settings.EyeGazeMonitor";

    /// <summary>
    /// A translated string that names the live cell type.
    /// </summary>
    public override string DisplayName => StringTranslator.T("Eye gaze monitor", "Live Cell Types", null, null);

    /// <summary>
    /// A translated short string description of what the live cell does.
    /// </summary>
    public override string ShortDescription => StringTranslator.T("Displays the eye gaze monitor.", "Live Cell Types", null, null);

    /// <summary>
    /// A translated long string description of what the live cell does.
    /// </summary>
    public override string LongDescription => StringTranslator.T("Displays the eye gaze monitor to show your position as seen by the eye gaze camera.", "Live Cell Types", null, null);
}
