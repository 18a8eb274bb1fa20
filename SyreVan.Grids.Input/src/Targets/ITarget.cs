/*
 * A selectable screen item. It has bounds, grid coordinates and a scan block for pointing and
 * scanning, plus a voice label and audio descriptions for itself, its row, its column and its scan
 * block. For each device type it reports whether it is a rest cell or can be activated. It yields
 * commands to run with a callback and tracks a settable prolonged-command state that raises a
 * change event.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.EyeGaze.UI;

namespace SyreVan.Grids.Input.Targets;

public interface ITarget : IScreenBounds
{
    GridCoordinates GridCoordinates { get; }
    int ScanBlock { get; }
    bool IsVisible { get; }
    string VoiceLabel { get; }
    int ZIndex { get; }
    AudioDescription? AudioDescription { get; }
    AudioDescription? RowAudioDescription { get; }
    AudioDescription? ColumnAudioDescription { get; }
    AudioDescription? ScanBlockAudioDescription { get; }
    bool IsRestCell(AccessDeviceType accessType);
    bool IsActivatable(AccessDeviceType accessType);

    IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod);

    bool IsWorkspace { get; }
    bool IsFastTypingTarget { get; }

    bool UnhighlightDuringScan { get; }

    bool IsExecutingProlongedCommand { get; set; }
    event EventHandler ExecutingProlongedCommandChanged;
}
