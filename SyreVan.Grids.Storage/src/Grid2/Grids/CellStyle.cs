/*
 * Plain per-cell appearance settings: background, border and font colours, font name, size, bold
 * and italic, picture size and background shape, the same set of fields GridSetStyleSerializer
 * reads for a style.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Styles;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
  public class CellStyle : StorageSerializableBase
  {
    public Color BackColour { get; set; }
    public Color BackColour2 { get; set; }
    public Color BorderColour { get; set; }
    public Color FontColour { get; set; }
    public string FontName { get; set; }
    public double FontSize { get; set; }
    public bool FontBold { get; set; }
    public bool FontItalic { get; set; }
    public double PictureSize { get; set; }
    public CellBackgroundShape BackgroundShape { get; set; }
  }
}
