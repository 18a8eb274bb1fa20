/*
 * Holds a whole grid's layout, licence key, title text, scanning and prediction options,
 * background settings, grid-level commands, cells and cues, as plain settable properties with no
 * logic beyond construction.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
  public class Grid : StorageSerializableBase
  {
    public int WorkspaceX { get; set; }
    public int WorkspaceY { get; set; }
    public string LicenceKey { get; set; }
    public int Rows { get; set; }
    public int Cols { get; set; }
    public int SymbolGridRows { get; set; }
    public bool SelfClosing { get; set; }
    public string TitleBarText { get; set; }
    public bool CustomBlockScan { get; set; }
    public double OskCellRatio { get; set; }
    public GridBackgroundStyle BackgroundStyle { get; set; }
    public Color BackgroundColour1 { get; set; }
    public Color BackgroundColour2 { get; set; }
    public FileData BackgroundImage { get; set; }
    public bool TileBackgroundImage { get; set; }
    public GridPredictionSource PredictionSource { get; set; }
    public CommandCollection Commands { get; set; }
    public CellCollection Cells { get; set; }
    public CueCollection Cues { get; set; }
    public bool FlippedRtl { get; set; }

    /// <summary>
    /// Commands and Cells start as empty collections, but Cues is left null until something assigns
    /// it, so code that reads Cues must allow for null.
    /// </summary>
    public Grid()
    {
      Commands = new CommandCollection();
      Cells = new CellCollection();
    }
  }
}
