/*
 * Describes one visual style for grid cells: background colours, border colour and shape, font
 * settings and picture size, plus an Id and an Ignore flag. It derives from
 * StorageSerializableBase so it can be stored with other grid data, and the debugger shows it by
 * its Id.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Diagnostics;

namespace SyreVan.Grids.Storage.Grid2.Styles;

[DebuggerDisplay("Id = {Id}")]
public class GridSetStyle : StorageSerializableBase
{
    #region Properties

    public string Id { get; set; }

    public bool Ignore { get; set; }

    #region Layout

    public Color BackColour { get; set; }

    public Color BackColour2 { get; set; }

    public Color BorderColour { get; set; }

    public CellBackgroundShape BackgroundShape { get; set; }

    #endregion

    #region Font

    public double FontSize { get; set; }

    public string FontName { get; set; }

    public bool FontBold { get; set; }

    public bool FontItalic { get; set; }

    public Color FontColour { get; set; }

    #endregion

    #region Picture

    public double PictureSize { get; set; }

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// A new style starts fully populated: white background, transparent second background, black
    /// border, rectangular shape, size 14 non-bold non-italic black Verdana and picture size 100.
    /// Id is left null and Ignore false.
    /// </summary>
    public GridSetStyle()
    {
        this.BackColour = Colors.White;
        this.BackColour2 = Colors.Transparent;
        this.BorderColour = Colors.Black;

        this.BackgroundShape = CellBackgroundShape.Rectangle;

        this.FontSize = 14;
        this.FontName = "Verdana";
        this.FontBold = false;
        this.FontItalic = false;
        this.FontColour = Colors.Black;

        this.PictureSize = 100;
    }

    #endregion
}
