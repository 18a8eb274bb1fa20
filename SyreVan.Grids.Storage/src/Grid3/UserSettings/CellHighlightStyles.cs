/*
 * Bit flags for how a highlighted cell is drawn; each basic style has its own bit, so styles
 * combine with bitwise OR and are tested with HasFlag or a mask.
 */
using System;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

[Flags]
public enum CellHighlightStyles
{
    // ReSharper disable UnusedMember.Global
    [Translate("No visual highlight", "Cell Highlight Styles")]
    None = 0,
    [Translate("Colour cell border", "Cell Highlight Styles")]
    DrawBorder = 1,
    [Translate("Colour cell background", "Cell Highlight Styles")]
    ColourCellBackground = 2,
    [Translate("Dot in cell", "Cell Highlight Styles")]
    Dot = 4,
    [Translate("Magnify cell", "Cell Highlight Styles")]
    Magnify = 8,
    [Translate("Eye gaze dot", "Cell Highlight Styles")]
    EyeDot = 16,
    [Translate("Show progress indicator", "Cell Highlight Styles")]
    AdvanceProgress = 32,
    /// <summary>
    /// Combined value 8 | 2 = 10, so it carries both the Magnify and ColourCellBackground bits.
    /// </summary>
    [Translate("Magnify cell and colour cell background", "Cell Highlight Styles")]
    MagnifyAndColourCellBackground = Magnify | ColourCellBackground,
    /// <summary>
    /// Combined value 32 | 1 = 33, so a test for DrawBorder on it is true.
    /// </summary>
    [Translate("Show progress indicator and colour cell border", "Cell Highlight Styles")]
    ProgressAndBorder = AdvanceProgress | DrawBorder,
    // Names the input code uses.
    Border = DrawBorder,
    /// <summary>
    /// These aliases all equal 2, so reading any of them yields the same ColourCellBackground bit.
    /// </summary>
    Background = ColourCellBackground,
    BackgroundColour = ColourCellBackground,
    BackgroundImage = ColourCellBackground,
    Individually = ColourCellBackground,
    Group = ColourCellBackground,
    Zoom = Magnify,
    IndicateAdvanceProgress = AdvanceProgress,
    Colourise = ColourCellBackground,
    Solid = ColourCellBackground,
    // ReSharper restore UnusedMember.Global
    RectWide = DrawBorder
}
