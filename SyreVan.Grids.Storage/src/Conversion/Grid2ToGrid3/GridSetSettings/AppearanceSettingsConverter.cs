/*
 * Maps the appearance settings of a Grid 2 user-settings file to Grid 3 grid-set appearance
 * settings and back, copying the shared flags directly and passing cell spacing through
 * CellSpacingConverter. Neither direction reads a theme or border value from its input.
 */
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    public static class AppearanceSettingsConverter
    {
        public static Grid3.GridSetSettings.AppearanceSettings Convert(Grid2.UserSettings.AppearanceSettings g2AppearanceSettings)
        {
            // The Grid 2 BorderWidth is not read here. The theme is always set to Flat, whatever
            // the source looked like.
            return new Grid3.GridSetSettings.AppearanceSettings()
            {
                CellSpacing = CellSpacingConverter.Convert(g2AppearanceSettings.CellSpacing),
                HideEmptyCells = g2AppearanceSettings.HideEmptyCells,
                TextAtTop = g2AppearanceSettings.TextAtTop,
                Theme = Grid3.Styles.Theme.Flat
            };
        }

        public static Grid2.UserSettings.AppearanceSettings ConvertBack(Grid3.GridSetSettings.AppearanceSettings g3AppearanceSettings)
        {
            // BorderWidth comes from the Grid 3 theme's ThemeInfo and is truncated to int.
            // FlashOnSelection is always written as true.
            return new Grid2.UserSettings.AppearanceSettings()
            {
                BorderWidth = (int)Grid3.Styles.ThemeInfo.ForTheme(g3AppearanceSettings.Theme).BorderWidth,
                CellSpacing = CellSpacingConverter.ConvertBack(g3AppearanceSettings.CellSpacing),
                FlashOnSelection = true,
                HideEmptyCells = g3AppearanceSettings.HideEmptyCells,
                TextAtTop = g3AppearanceSettings.TextAtTop
            };
        }
    }
}
