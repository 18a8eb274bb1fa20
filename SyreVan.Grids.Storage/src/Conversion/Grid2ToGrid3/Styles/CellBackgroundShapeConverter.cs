/*
 * Converts cell background shapes between the Grid 2 and Grid 3 style enums in both directions.
 * Both mappings lose detail: several Grid 2 shapes collapse to one Grid 3 shape and back. So a
 * round trip can change the shape; Hexagon comes back as Octagon, and Rectangle comes back as
 * Rectangle only under the TheGrid2 corner style. Any value without a case throws.
 */
using System;
using Grid2Shape = SyreVan.Grids.Storage.Grid2.Styles.CellBackgroundShape;
using Grid3Shape = SyreVan.Grids.Storage.Grid3.Styles.CellBackgroundShape;
using Grid3ThemeInfo = SyreVan.Grids.Storage.Grid3.Styles.ThemeInfo;
using Grid3Corners = SyreVan.Grids.Storage.Grid3.Styles.CornerStyle;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Styles
{
    public static class CellBackgroundShapeConverter
    {
        /// <summary>
        /// Seven Grid 2 shapes, including Transparent and the "sb" shapes, all become
        /// RoundedRectangle; Hexagon and Octagon both become Octagon.
        /// </summary>
        public static Grid3Shape Convert(Grid2Shape g2CellBackgroundShape)
        {
            switch (g2CellBackgroundShape)
            {
                case Grid2Shape.RoundedRectangle:
                case Grid2Shape.VeryRoundedRectangle:
                case Grid2Shape.sbButton:
                case Grid2Shape.sbKeyboardKey:
                case Grid2Shape.Transparent:
                case Grid2Shape.sbCaption:
                case Grid2Shape.sbCross:
                    return Grid3Shape.RoundedRectangle;
                case Grid2Shape.Rectangle:
                    return Grid3Shape.Rectangle;
                case Grid2Shape.Circle:
                    return Grid3Shape.Ellipse;
                case Grid2Shape.Folder:
                    return Grid3Shape.Folder;
                case Grid2Shape.FoldedCorner:
                    return Grid3Shape.FoldedCorner;
                case Grid2Shape.Hexagon:
                case Grid2Shape.Octagon:
                    return Grid3Shape.Octagon;
                case Grid2Shape.ThoughtBubble:
                    return Grid3Shape.ThoughtBubble;
                case Grid2Shape.SpeechBubble:
                    return Grid3Shape.SpeechBubble;
                case Grid2Shape.Star:
                    return Grid3Shape.Star;
            }

            // Reached by any enum value not listed in a case.
            throw new ArgumentOutOfRangeException("g2CellBackgroundShape");
        }

        /// <summary>
        /// The theme is read only for Rectangle, so a null theme fails only on that case.
        /// </summary>
        public static Grid2Shape ConvertBack(Grid3Shape g3CellBackgroundShape, Grid3ThemeInfo g3Theme )
        {
            switch (g3CellBackgroundShape)
            {
                case Grid3Shape.RoundedRectangle:
                    return Grid2Shape.RoundedRectangle;
                case Grid3Shape.Rectangle:
                    // A Grid 3 Rectangle stays square-cornered only when the theme's corner style
                    // is TheGrid2; under any other corner style it becomes RoundedRectangle.
                    return g3Theme.CornerStyle == Grid3Corners.TheGrid2 ? Grid2Shape.Rectangle : Grid2Shape.RoundedRectangle;
                case Grid3Shape.Ellipse:
                case Grid3Shape.Circle:
                    return Grid2Shape.Circle;
                case Grid3Shape.Folder:
                    return Grid2Shape.Folder;
                case Grid3Shape.FoldedCorner:
                // ColouredCorner has no Grid 2 counterpart and falls back to FoldedCorner.
                case Grid3Shape.ColouredCorner:
                    return Grid2Shape.FoldedCorner;
                case Grid3Shape.Octagon:
                    return Grid2Shape.Octagon;
                case Grid3Shape.ThoughtBubble:
                    return Grid2Shape.ThoughtBubble;
                case Grid3Shape.SpeechBubble:
                    return Grid2Shape.SpeechBubble;
                case Grid3Shape.Star:
                    return Grid2Shape.Star;
            }

            // Reached by any enum value not listed in a case.
            throw new ArgumentOutOfRangeException("g3CellBackgroundShape");
        }
    }
}
