/*
 * Settings for selecting cells on screen, adding device, accept switch, selection method and
 * highlight and countdown presentation to the inherited dwell timeout and repeat flag.
 */
using System;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public interface IScreenAccessMethod : IDwellAccessMethod
{
    /// <summary>
    /// Apart from HighlightAuditoryFeedbackType and the inherited Timeout, every member here is
    /// read-only.
    /// </summary>
    TimeSpan MinimumTimeBetweenSelections { get; }
    AccessDeviceType DeviceType { get; }
    SwitchIdentifier AcceptSwitch { get; }
    ScreenSelectionMethod SelectionMethod { get; }

    // Presentation preferences
    HighlightAuditoryFeedbackType HighlightAuditoryFeedbackType { get; set; }
    CellHighlightStyles HighlightStyle { get; }
    Color HighlightColour { get; }
    CountdownIndicatorStyle CountdownStyle { get; }
    Color CountdownColour { get; }

    // Selection behaviour preferences
    double AcceptProgress { get; }
}
