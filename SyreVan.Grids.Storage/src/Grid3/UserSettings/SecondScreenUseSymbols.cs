/*
 * Whether a second screen shows symbols: always, never, or following the grid set, values 0 to 2;
 * each alias maps onto one of these.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum SecondScreenUseSymbols
{
    [Translate("Always show symbols", "Computer Settings")]
    Yes,
    [Translate("Do not show symbols", "Computer Settings")]
    No,
    [Translate("Use grid set symbol settings", "Computer Settings")]
    SameAsGridSet,
    GridSelectionAndSpeechOutput = Yes, None = No,
    FollowSymbolsOnMainScreen = SameAsGridSet, ShowCaptionsOnly = No, ShowSymbol = Yes
}
