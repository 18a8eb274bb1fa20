/*
 * Defines the head angle live cell: a singleton with the subtype "Settings.HeadAngle", a symbol
 * and translated texts. Unlike the distance cells, it derives from the general live cell base and
 * sets its eye gaze category itself through Category.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

public class EyeGazeHeadAngleLiveCellInfo : LiveCellInfoDefinitionBase
{
    /// <summary>
    /// Private so that callers go through Instance.
    /// </summary>
    private EyeGazeHeadAngleLiveCellInfo()
    {
    }

    public override bool SymbolizeCommandPreview => true;

    public override ISymbol Image => new LibrarySymbol("[GRID3X]eg_head_angle.wmf");
    public override string CellSubType => "Settings.HeadAngle";

    /// <summary>
    /// Built once during static initialization and shared by every grid that uses this cell.
    /// </summary>
    public static readonly EyeGazeHeadAngleLiveCellInfo Instance = new EyeGazeHeadAngleLiveCellInfo();

    public override string DisplayName => StringTranslator.T
    (
        "Head angle",
        "Live Cell Types"
    );

    public override string ShortDescription => StringTranslator.T
    (
        "Displays the current head angle in degrees reported by the eye gaze camera.",
        "Live Cell Types"
    );

    public override string LongDescription => StringTranslator.T
    (
        "Displays the current head angle in degrees reported by the eye gaze camera.\n\n"
        + "You can choose if this cell has colour coding or matches your grid sets styling.\n\n"
        + "If your camera does not support this feature the cell will be hidden.",
        "Live Cell Types"
    );

    /// <summary>
    /// Placed in the eye gaze access category explicitly, because this class does not inherit from
    /// the eye gaze live cell base.
    /// </summary>
    public override CommandCategory Category => CommandCategories.AccessEyeGaze;
}
