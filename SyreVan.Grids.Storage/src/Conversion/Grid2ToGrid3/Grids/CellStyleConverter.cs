using System;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using GridSetStyleCollection = SyreVan.Grids.Storage.Grid3.Styles.GridSetStyleCollection;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Styles;
using SyreVan.Grids.Storage.Grid2.Styles;
using SyreVan.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class CellStyleConverter
    {
        public static StyleCellContent Convert(string g2PresetStyle, CellStyle g2CellStyle, GridConverterContext context)
        {
            // Addresses A3-35: more upgrade conversions rely on Grid 2 style names
            // Searching for a pre-translated style name is necessary
            string translatedG2PresetStyle;
            if ((g2PresetStyle == null) || !context.ConvertedStyleIds.TryGetValue(g2PresetStyle, out translatedG2PresetStyle))
            {
                string untranslatedG2PresetStyle = CellStyleTranslator.Untranslate(g2PresetStyle);
                if ((untranslatedG2PresetStyle == null) || !context.ConvertedStyleIds.TryGetValue(untranslatedG2PresetStyle, out translatedG2PresetStyle))
                {
                    translatedG2PresetStyle = g2PresetStyle;
                }
            }
            if (g2CellStyle == null)
            {
                return new StyleCellContent() { BasedOnStyle = translatedG2PresetStyle };
            }

            var result = new StyleCellContent
            {
                BackColour = g2CellStyle.BackColour,
                BackgroundShape = CellBackgroundShapeConverter.Convert(g2CellStyle.BackgroundShape),
                BasedOnStyle = translatedG2PresetStyle,
                BorderColour = g2CellStyle.BorderColour,
                FontColour = g2CellStyle.FontColour,
                FontName = g2CellStyle.FontName,
                FontSize = FontSizeConverter.Convert(g2CellStyle.FontSize)
            };
            if (g2CellStyle.BackgroundShape == Grid2.Styles.CellBackgroundShape.Transparent)
            {
                result.BackColour = Colors.Transparent;
                result.BorderColour = Colors.Transparent;
            }
            return result;
        }

        public static CellStyle ConvertBack(StyleCellContent g3CellStyle, GridSetStyleCollection g3Styles, ThemeInfo g3Theme, SyreVan.Common.Color g3Background)
        {
            var result = new CellStyle();
            // Grid 2 hard-codes the max picture size to 80
            result.PictureSize = 80;

            var g3BasedOnStyle = g3Styles.FirstOrDefault(s => (s.Key == g3CellStyle.BasedOnStyle));
            // Flag used to indicate whether or not the conversion has changed the cell in any way (useful
            // so we don't attempt to serialise a style with no differences from the original low value style)
            bool changed = false;

            // Cells with a low-value style often have local style too (e.g. Blue Keys and Command Buttons)
            if (g3CellStyle.BackColour != null)
            {
                result.BackColour = g3CellStyle.BackColour == Colors.Transparent ? g3Background : g3CellStyle.BackColour.Value;
                changed = true;
            }
            if (g3CellStyle.BackgroundShape != null)
            {
                result.BackgroundShape = CellBackgroundShapeConverter.ConvertBack(g3CellStyle.BackgroundShape.Value, g3Theme);
                changed = true;
            }
            if (g3CellStyle.BorderColour != null)
            {
                result.BorderColour = g3CellStyle.BorderColour.Value;
                changed = true;
            }
            if (g3CellStyle.FontColour != null)
            {
                result.FontColour = g3CellStyle.FontColour.Value;
                changed = true;
            }
            if (g3CellStyle.FontName != null)
            {
                result.FontName = g3CellStyle.FontName;
                changed = true;
            }
            if (g3CellStyle.FontSize != null)
            {
                result.FontSize = FontSizeConverter.ConvertBack(g3CellStyle.FontSize.Value);
                changed = true;
            }

            // Settings missing from this cell's local style are taken from the based on style
            if (g3BasedOnStyle != null)
            {
                // If the based-on style isn't transparent and we are trying to convert a cell with no style settings, then use based on
                if (!changed && g3BasedOnStyle.BackColour != Colors.Transparent)
                {
                    return null;
                }

                if (g3CellStyle.BackColour == null)
                {
                    result.BackColour = (g3BasedOnStyle.BackColour == Colors.Transparent) ? g3Background : g3BasedOnStyle.BackColour;
                }
                if (g3CellStyle.BackgroundShape == null)
                {
                    result.BackgroundShape = CellBackgroundShapeConverter.ConvertBack(g3BasedOnStyle.BackgroundShape, g3Theme);
                }
                if (g3CellStyle.BorderColour == null)
                {
                    result.BorderColour = g3BasedOnStyle.BorderColour;
                }
                if (g3CellStyle.FontColour == null)
                {
                    result.FontColour = g3BasedOnStyle.FontColour;
                }
                if (g3CellStyle.FontName == null)
                {
                    result.FontName = g3BasedOnStyle.FontName;
                }
                if (g3CellStyle.FontSize == null)
                {
                    result.FontSize = FontSizeConverter.ConvertBack(g3BasedOnStyle.FontSize);
                }
            }

            // We can't have a transparent border in Grid 2 (i.e. equal to opaque cell background)
            // but we can in Grid 3, so if it is transparent, use cell background colour (which will be
            // set to grid background colour if cell is transparent too)
            if (result.BorderColour == Colors.Transparent)
            {
                result.BorderColour = result.BackColour;
            }

            return result;
        }
    }
}
