/*
 * Supplies targets and the context they act in. It creates the target collection and raises
 * TargetsAvailable with an access type. It holds the cancel-scan view model, the desktop target
 * and the dwell displayer, with flags for whether each of the last two has been created. It
 * answers questions about rest at a point, windows at a point, fast typing, the minimised state
 * and the language. Commands from a target run through ActivateCommands. Computer-control actions
 * are checked per device type and run at a point with a completion callback.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System.Threading;

namespace SyreVan.Grids.Input.Targets;

public interface ITargetProvider : IScreenBounds
{
    CancelScanViewModel CancelScanViewModel { get; }

    IDesktopTarget DesktopTarget { get; }
    IDesktopDwellDisplayer DesktopDwellDisplayer { get; }

    bool HasCreatedDesktopTarget { get; }
    bool HasCreatedDesktopDwellDisplayer { get; }

    bool IsComputerControl { get; }

    bool HasPendingComputerControlAction(AccessDeviceType deviceType);
    void ActivateComputerControlAction(Int32Point point, AccessDeviceType deviceType, Action onCompleted);

    void ActivateCommands(IEnumerable<Command> commands, ITarget trigger, Action activatedCallback, UserAccessMethod accessMethod);

    UserLanguage Language { get; }

    TargetCollection CreateTargets();

    bool IsResting(AccessDeviceType deviceType, Point point);
    /// <summary>
    /// Takes a CancellationToken, so a window test at a point can be abandoned before it finishes.
    /// </summary>
    bool IsWindowAtPoint(int x, int y, CancellationToken cancellationToken);

    bool IsFastTypingEnabled { get; }

    bool IsWindowMinimised { get; }

    event EventHandler<AccessTypeEventArgs> TargetsAvailable;
}

/// <summary>
/// Two scan directions; Forwards and Reverse are aliases that share the values of Forward and
/// Backward.
/// </summary>
public enum ScanDirection
{
    Forward,
    Backward,
    Forwards = Forward,
    Reverse = Backward,
}

/// <summary>
/// The explicit values 0 to 3 match JoystickDirection, so a cast between the two enums keeps the
/// same direction name.
/// </summary>
public enum ProgressDirection
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3,
}
