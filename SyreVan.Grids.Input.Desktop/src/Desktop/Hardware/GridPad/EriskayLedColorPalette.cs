using SyreVan.Common;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    /// <summary>The colours the accessible buttons' LEDs show.</summary>
    public static class EriskayLedColorPalette
    {
        /// <summary>The buttons' own colour: their backlight, and their highlight where the user chose none.</summary>
        public static Color Juniper => Color.FromRgb(0x6D, 0x92, 0x92);

        /// <summary>
        /// The colour of a button that nothing highlights: off without backlight, else the buttons' colour where
        /// its LEDs show colours, else white.
        /// </summary>
        public static Color GetBacklightColor(bool isBacklightEnabled, bool buttonChangesColour)
        {
            if (!isBacklightEnabled)
            {
                return Colors.Black;
            }
            return buttonChangesColour ? Juniper : Colors.White;
        }
    }
}
