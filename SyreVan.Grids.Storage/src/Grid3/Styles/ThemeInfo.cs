/*
 * Supplies fixed rendering values for each theme. The constructor and setters are private, so
 * instances come only from ForTheme. ForTheme builds a new object on every call and fills every
 * property for the four known themes. ResolveFontFamily uses it to turn the ThemeFont placeholder
 * stored in styles into a real font family name.
 */
namespace SyreVan.Grids.Storage.Grid3.Styles
{
    public class ThemeInfo
    {
        public double BorderWidth { get; private set; }
        public bool DrawWhiteBorder { get; private set; }
        public CornerStyle CornerStyle { get; private set; }
        public bool DropShadow { get; private set; }
        public bool GradientFill { get; private set; }
        public string FontFamily { get; private set; }
        /// <summary>
        /// Only the Kids theme uses 2; the other three themes use 1.
        /// </summary>
        public double CellSpacingCoefficient { get; private set; }

        private ThemeInfo() {}

        public static ThemeInfo ForTheme(Theme theme)
        {
            ThemeInfo info = new ThemeInfo();
            switch (theme)
            {
                case Theme.Modern:
                    info.BorderWidth = 1;
                    info.DrawWhiteBorder = false;
                    info.CornerStyle = CornerStyle.Normal;
                    info.DropShadow = false;
                    info.GradientFill = true;
                    info.FontFamily = "Roboto";
                    info.CellSpacingCoefficient = 1;
                    break;
                case Theme.Flat:
                    info.BorderWidth = 2;
                    info.DrawWhiteBorder = false;
                    info.CornerStyle = CornerStyle.TheGrid2;
                    info.DropShadow = false;
                    info.GradientFill = false;
                    info.FontFamily = "Tahoma";
                    info.CellSpacingCoefficient = 1;
                    break;
                case Theme.Kids:
                    info.BorderWidth = 5;
                    info.DrawWhiteBorder = true;
                    info.CornerStyle = CornerStyle.Rounded;
                    info.DropShadow = true;
                    info.GradientFill = true;
                    info.FontFamily = "Short Stack";
                    info.CellSpacingCoefficient = 2;
                    break;
                case Theme.Explorer:
                    info.BorderWidth = 2;
                    info.DrawWhiteBorder = false;
                    info.CornerStyle = CornerStyle.Rounded;
                    info.DropShadow = true;
                    info.GradientFill = false;
                    info.FontFamily = "Booster Next FY Light";
                    info.CellSpacingCoefficient = 1;
                    break;
                default:
                    // Any other enum value, including one cast from an undefined number, throws
                    // here.
                    throw new ArgumentOutOfRangeException();
            }
            return info;
        }

        public static string ResolveFontFamily(string fontFamily, Theme theme)
        {
            // Example: ThemeFont with Theme.Flat gives Tahoma, while Arial is returned unchanged
            // for any theme. ForTheme runs only for the placeholder, so an undefined theme throws
            // only in that case.
            return fontFamily == GridSetStyle.ThemeFont ? ForTheme(theme).FontFamily : fontFamily;
        }
    }
}
