using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Utils;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

public interface IComputerControlImplementation
{
    int? Shell(string fileName, string arguments, bool waitForExitCode = false, RunProgramType runProgramType = RunProgramType.Normal);

    Dictionary<AccessDeviceType, Action<Common.Int32Point, bool, Action>> DelayedMouseAction { get; }
    void ClearDelayedActions();


    IWindowCollection Windows { get; }

    IMonitorInfoCollection Screens { get; }

    IMousePointer MousePointer { get; }

    IKeyboardCollection Keyboards { get; }
    IKeySender KeySender { get; }
    IWebBrowserKeySender WebBrowserKeySender { get; }

    /// <summary>
    /// Handles inserting a character into a string (backspace and delete are the
    /// typical commands). Curiously, that's not exactly equal to replacing
    /// backspace with the empty string, in cases where the backspaced character
    /// itself is a backspace.
    /// </summary>
    /// <param name="text">String that will be modified by "subtracting" or "adding"
    /// the input. Must not be null; will always be modified to reflect the inserted
    /// characters "input" when this function returns.</param>
    /// <param name="input">String to be "subtracted from" or "added to" text. Plain text,
    /// not escaped (so if backspace is intended to be "added", set input to "{BACKSPACE}",
    /// not "{{BACKSPACE}}"</param>
    void ModifyText(ref string text, string input);
}

public interface IDeviceVolumeMonitor : IDisposable
{
    bool? IsMuted { get; set; }

    int? MasterVolume { get; set; }

    int? SessionVolume { get; set; }

    event EventHandler<DeviceVolumeChangedEventArgs> DeviceVolumeChanged;
}

public interface IKeySender
{
    event EventHandler CapsLockStateChanged;
    void SendKeys(string input, bool batchInput);
    string EscapeString(string text);
    void KeyDown(int virtualKeyCode, bool extendedKey = false);
    void KeyUp(int virtualKeyCode, bool extendedKey = false);
    bool CapsLockState { get; }
    void CheckForCapsLockChanged();
}

public interface IKeyboardCollection
{
    event EventHandler KeyboardLayoutChanged;
    IEnumerable<int> All { get; }

    int KeyboardLayoutForCurrentThread { get; set; }
    void NextKeyboardForCurrentThread();

    int KeyboardForActiveThread { get; set; }
    void NextKeyboardForActiveThread();
}

public interface IMonitorInfoCollection
{
    IEnumerable<MonitorInfo> All { get; }

    MonitorInfo ScreenAtPoint(int x, int y);
    Common.Int32Rect CombinedResolution { get; }
    double PrimaryOrientation { get; }
}

public interface IMousePointer
{
    Common.Int32Point Position { get; set; }
    void MoveWheel(int amount, bool interactive);
    void ButtonDown(MouseButton button);
    void ButtonUp(MouseButton button);
    void SingleClick(MouseButton button);
    void DoubleClick(MouseButton button);

    void ShowMouse();
}

public interface IWindow
{
    IntPtr HWnd { get; }
    string Title { get; }
    string ShortTitle { get; }
    string ExeName { get; }
    string DisplayName { get; }
    string LauncherString { get; }
    WindowState WindowState { get; }
    bool IsVisible { get; }
    bool IsDesktop { get; }
    
    Common.Int32Rect Position { get; set; }


    /// <summary>
    /// Retrieves application icon, or null if no icon
    /// exists for this window.
    /// If an icon file cannot be found, the default
    /// window icon is returned instead.
    /// </summary>
    Symbols.ISymbol Icon { get; }
    Common.Color WindowThemeColor { get; }
    bool IsGridWindow { get; }

    RunProgramType RunProgramType { get; }

    void SetFocus();
    void Minimise();
    void Maximise();
    void Restore();
    void Close();
}

public interface IWindowCollection
{
    event EventHandler ApplicationWindowsChanged;
    event EventHandler CurrentWindowChanged;

    IEnumerable<IWindow> All { get; }
    IEnumerable<IWindow> ApplicationWindows { get; }
    IWindow CurrentWindow { get; }
    IWindow GridWindow { get; }

    IWindow WindowAtPoint(int x, int y, CancellationToken token = default);

    IWindow FindExeWindow(string exeName);
}

public enum MouseClickTypes
{
    None,
    Single,
    Double,
    Drag,
    Move,
}

public enum MouseInterrupt
{
    Continue,
    Suspend,
    Cancel
}

public enum WindowState
{
    Normal,
    Minimized,
    Maximized
}
