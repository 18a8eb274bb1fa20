using SyreVan.Common;
using System;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public interface IScanningAccessSettings
{
    ScanningSelectionMethod SelectionMethod { get; set; }
    bool IsHoldToAdvance { get; }
    bool IsOverscanEnabled { get; }
    bool IsSwapScanEnabled { get; }

    TimeSpan PauseAtStartOfScan { get; set; }                               // Pause to let user get ready to select first scannable cell

    TimeSpan ForwardScanSpeed { get; set; }                                 // Downscanning speed
    TimeSpan BackwardsScanSpeed { get; set; }                               // Backscanning speed

    HighlightAuditoryFeedbackType HighlightAuditoryFeedbackType { get; set; }           // When Scan Feedback = Sound
    CellHighlightStyles HighlightStyle { get; set; }                        // When highlight scan cells, this defines the style
    Color HighlightColour { get; set; }                                     // Highlight visual feedback colour

    AcceptScanType AcceptScanMethodType { get; }
    Color AcceptOnTimeoutColour { get; set; }
    TimeSpan DwellTime { get; set; }                                        // Time of highlight before activation of AcceptOnTimeout control technique
    bool StartNextScanAutomatically { get; set; }
}
