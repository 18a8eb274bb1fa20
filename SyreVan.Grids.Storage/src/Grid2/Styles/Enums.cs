/*
 * Defines the numeric cell background shape codes and the display-name strings of the preset cell
 * styles; neither type holds state or logic.
 */
using System;
using System.Drawing;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Grids;

namespace SyreVan.Grids.Storage.Grid2.Styles
{
    public enum CellBackgroundShape
    {
        RoundedRectangle = 0,
        VeryRoundedRectangle = 1,
        Rectangle = 2,
        Circle = 3,
        Folder = 4,
        FoldedCorner = 5,
        Hexagon = 6,
        Octagon = 7,
        sbButton = 8,
        /// <summary>
        /// The numbering skips 9, so no shape has that value; every other value from 0 to 16 names
        /// exactly one shape.
        /// </summary>
        sbKeyboardKey = 10,
        Transparent = 11,
        ThoughtBubble = 12,
        SpeechBubble = 13,
        sbCaption = 14,
        sbCross = 15,
        Star = 16       
    }

    static class PresetStyleNames
    {
        public const string BlankStyle = "Blank cell (no style)";
        public const string VocabStyle = "Vocab cell";
        public const string JumpStyle = "Jump cell";
        public const string AutoContentStyle = "Auto content cell";
        public const string ActionStyle = "Action cell";
        public const string KeyboardKeyStyle = "Keyboard key";
    }
}
