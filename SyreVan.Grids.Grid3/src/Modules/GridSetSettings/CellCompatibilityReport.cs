/*
 * Holds one grid cell's position, caption and incompatibilities, and formats them as one line of
 * text with an all-or-nothing percentage.
 */
namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
  public class CellCompatibilityReport
  {
    public int X { get; set; }
    public int Y { get; set; }
    public string Caption { get; set; }
    public IReadOnlyCollection<Incompatibility> Incompatibilities { get; set; }

    public double CompatibilityScore => !Incompatibilities.Any() ? 1 : 0;

    public override string ToString()
    {
      var labelParts = new List<string>();

      if (!string.IsNullOrEmpty(Caption))
      {
        labelParts.Add("\"" + Caption + "\"");
      }
      else
      {
        labelParts.Add("Cell");
      }

      labelParts.Add($"@ ({X}, {Y})");

      // Caption "Home" at (2, 3) with no incompatibilities gives "Home" @ (2, 3) 100%; any
      // incompatibility gives 0%, and an empty caption gives Cell instead.
      return $"{string.Join(" ", labelParts)} {CompatibilityScore * 100}%";
    }
  }
}
