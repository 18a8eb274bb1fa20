/*
 * Styles for showing dwell or scan countdown progress, with explicit numbers so each value stays
 * fixed if members are reordered.
 */
using System;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum CountdownIndicatorStyle
{
    // Do not assign 1, which was defunct "ShowFullCellOutline
    [Translate("Show pie during dwell", "Countdown Indicator Style")]
    ClockMarker = 0,
    [Translate("Show shrinking dot during dwell", "Countdown Indicator Style")]
    ShrinkingDot = 2,
    [Translate("Don't show dwell progress", "Countdown Indicator Style")]
    None = 3,
    [Translate("Show contracting iris during dwell", "Countdown Indicator Style")]
    ShrinkingIris = 4,
    [Translate("Show circular progress bar during dwell", "Countdown Indicator Style")]
    DwellClicker = 5,
    [Translate("Progress bar", "Countdown Indicator Style")]
    ProgressBar = 6,
    // Names the input code uses.
    NoIndicator = None,
    /// <summary>
    /// Advance to Collapse carry 7 to 10 and no Translate label; NoIndicator equals None at 3.
    /// </summary>
    Advance = 7,
    Accept = 8,
    DimScanIndicator = 9,
    Collapse = 10
}
