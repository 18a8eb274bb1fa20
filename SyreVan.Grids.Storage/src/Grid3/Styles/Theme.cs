/*
 * Theme choices; labels differ from names, so Kids is shown as Bubble.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Styles;

public enum Theme
{
    [Translate("Modern", "Themes")]
    Modern,
    [Translate("Bubble", "Themes")]
    Kids,
    [Translate("Blocky", "Themes")]
    Flat,
    Explorer,
    ActualTheme = 4
}
