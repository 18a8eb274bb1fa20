/*
 * How a scan advances: automatically or while a switch is held, each with or without overscan, or
 * by tapping; values 0 to 4.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum ScanningSelectionMethod
{
    [Translate("Automatically advance", "Scanning Selection Method")]
    AutoScan,
    [Translate("Automatically advance with overscan", "Scanning Selection Method")]
    AutoScanWithOverscan,
    [Translate("Hold to advance", "Scanning Selection Method")]
    HoldToAdvance,
    [Translate("Hold to advance with overscan", "Scanning Selection Method")]
    HoldToAdvanceWithOverscan,
    [Translate("Tap to advance", "Scanning Selection Method")]
    TapToAdvance,
    // Names the input code uses.
    AutomaticSelectionByProcessorSwitches = AutoScan,
    AutomaticSelectionByRawSwitches = AutoScanWithOverscan,
    HoldToAdvanceByProcessorSwitches = HoldToAdvance,
    HoldToAdvanceByRawSwitches = HoldToAdvanceWithOverscan,
    TapRawSwitch = TapToAdvance
}
