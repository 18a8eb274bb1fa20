/*
 * Stand-in for the operating system's desktop, which computer control drives: its input injection (keys
 * and mouse), its windows, screens and keyboard layouts, and the programs it runs. There is no desktop
 * here, so this one keeps its own: one screen, the program's own window (a bar along the foot of the
 * screen, as in computer control), a window for each program it is asked to run, a mouse pointer (whose
 * moves the computer's pointing devices see) and the caps lock state. What it is sent (keys, clicks, wheel turns,
 * programs run) is recorded in the order it came, and the windows move, resize, minimise and close as
 * they are told.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SyreVan.Common;
using SyreVan.ComputerControl.Core.Keyboard;
using SyreVan.ComputerControl.Core.Keyboard.Tokens;
using SyreVan.ComputerControl.Core.Parser;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Symbols;
using SyreVan.Utils;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

/// <summary>
/// Every part records into the one Input list. That list also serves as the lock that Shell, the
/// key sender and the mouse pointer take before writing, so entries from several threads keep a
/// single order.
/// </summary>
public class ComputerControlImplementation : IComputerControlImplementation
{
    private readonly StandInWindowCollection _windows;
    private readonly StandInScreens _screens;
    private readonly StandInMousePointer _mousePointer;
    private readonly StandInKeySender _keySender;

    /// <param name="screen">The screen, in pixels.</param>
    /// <param name="gridWindowTitle">The title of the program's own window, the bottom quarter of the screen.</param>
    public ComputerControlImplementation(Int32Rect screen, string gridWindowTitle)
    {
        _screens = new StandInScreens(screen);
        _windows = new StandInWindowCollection(screen, gridWindowTitle);
        // The pointer starts at the screen's centre by integer division: a screen at 0,0 sized
        // 1920 by 1080 starts it at 960,540. Its moves raise MousePointerMoved with this object as
        // the sender.
        _mousePointer = new StandInMousePointer(Input, new Int32Point(screen.X + screen.Width / 2, screen.Y + screen.Height / 2),
                                                p => MousePointerMoved?.Invoke(this, p));
        _keySender = new StandInKeySender(Input);
        Keyboards = new StandInKeyboards();
        // The browser key sender uses the desktop key sender only for caps lock and escaping; its
        // keys go elsewhere.
        WebBrowserKeySender = new StandInWebBrowserKeySender(_keySender);
    }

    /// <summary>What the desktop was sent, in order: keys as they were sent, mouse actions with where they happened.</summary>
    public List<string> Input { get; } = new List<string>();

    /// <summary>The mouse pointer moved (to where it is now), as the computer's pointing devices see it.</summary>
    public event EventHandler<Int32Point> MousePointerMoved;

    /// <summary>The programs run, as "file arguments".</summary>
    public List<string> ProgramsRun { get; } = new List<string>();

    /// <summary>
    /// The run is recorded under the Input lock, with a space only when arguments are present.
    /// "notepad.exe" with "a.txt" gives "notepad.exe a.txt", and with no arguments just
    /// "notepad.exe". A window then opens and becomes current. The result is always 0, whether or
    /// not an exit code was asked for.
    /// </summary>
    public int? Shell(string fileName, string arguments, bool waitForExitCode = false, RunProgramType runProgramType = RunProgramType.Normal)
    {
        lock (Input)
        {
            ProgramsRun.Add(string.IsNullOrEmpty(arguments) ? fileName : fileName + " " + arguments);
        }
        _windows.Open(fileName, runProgramType);
        return 0;
    }

    public Dictionary<AccessDeviceType, Action<Int32Point, bool, Action>> DelayedMouseAction { get; } = new Dictionary<AccessDeviceType, Action<Int32Point, bool, Action>>();

    public void ClearDelayedActions() => DelayedMouseAction.Clear();

    public IWindowCollection Windows => _windows;

    public IMonitorInfoCollection Screens => _screens;

    public IMousePointer MousePointer => _mousePointer;

    public IKeyboardCollection Keyboards { get; }

    public IKeySender KeySender => _keySender;

    public IWebBrowserKeySender WebBrowserKeySender { get; }

    /// <summary>
    /// Types the keys into the text: characters are added, a backspace takes off the last character, enter and
    /// tab add a new line and a tab. A key that moves the caret or acts with control, alt or the Windows key
    /// leaves the text unknown, so it starts again empty.
    /// </summary>
    public void ModifyText(ref string text, string input)
    {
        text ??= string.Empty;
        // Set by a control, alt or left Windows press. The next character or space then clears the
        // text instead of being typed, and clears the flag. For example, with "ab", a control
        // press then "c" leaves "", and a following "d" gives "d".
        var shortcut = false;
        foreach (var token in new KeyboardInputParser(null).Parse(input))
        {
            switch (token)
            {
                case UnicodeCharacter c:
                    text = shortcut ? string.Empty : text + c.Character;
                    shortcut = false;
                    break;
                case NonUnicodeCharacter k when k.VirtualKey == KeyEx.Space:
                    text = shortcut ? string.Empty : text + " ";
                    shortcut = false;
                    break;
                // Only keyword tokens of press type are handled here. The same keys sent as down
                // or up fall to the outer default and clear the text.
                case KeywordToken k when k.KeyPressType == KeyPressType.Press:
                    switch (k.VirtualKey)
                    {
                        // Shift and caps lock change neither the text nor the flag, so shift
                        // followed by a letter still appends the letter.
                        case KeyEx.ShiftKey:
                        case KeyEx.Capital:
                            break;
                        case KeyEx.ControlKey:
                        case KeyEx.Menu:
                        case KeyEx.LeftWindows:
                            shortcut = true;
                            break;
                        // With the flag set, backspace, enter and tab match none of these guarded
                        // cases and fall to default, which clears both the text and the flag.
                        // Backspace on empty text leaves it empty.
                        case KeyEx.Back when !shortcut:
                            text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                            break;
                        case KeyEx.Return when !shortcut:
                            text += "\n";
                            break;
                        case KeyEx.Tab when !shortcut:
                            text += "\t";
                            break;
                        default:
                            text = string.Empty;
                            shortcut = false;
                            break;
                    }
                    break;
                default:
                    // Other tokens, including NonUnicodeCharacter tokens other than space, clear
                    // the text but leave the shortcut flag as it was.
                    text = string.Empty;
                    break;
            }
        }
    }

    private class StandInKeySender : IKeySender
    {
        private readonly List<string> _input;
        /// <summary>
        /// Off at the start, and changed only by a caps lock key down or press sent through this
        /// sender.
        /// </summary>
        private bool _capsLock;

        public StandInKeySender(List<string> input)
        {
            _input = input;
        }

        public event EventHandler CapsLockStateChanged;

        public bool CapsLockState => _capsLock;

        /// <summary>
        /// The whole string is recorded once, as given, before parsing. Each caps lock keyword in
        /// it that is not a key up toggles the state, so two such tokens leave it unchanged.
        /// </summary>
        public void SendKeys(string input, bool batchInput)
        {
            Record(input);
            foreach (var token in new KeyboardInputParser(null).Parse(input))
            {
                if (token is KeywordToken k && k.VirtualKey == KeyEx.Capital && k.KeyPressType != KeyPressType.KeyUp)
                    ToggleCapsLock();
            }
        }

        /// <summary>Braces stand doubled in a key string, so that the text is typed as it is.</summary>
        public string EscapeString(string text) => text?.Replace("{", "{{").Replace("}", "}}");

        /// <summary>
        /// KeyDown toggles caps lock for its key code but KeyUp never does, so a down and up pair
        /// toggles it once.
        /// </summary>
        public void KeyDown(int virtualKeyCode, bool extendedKey = false)
        {
            Record($"down {virtualKeyCode}");
            if (virtualKeyCode == (int)KeyEx.Capital)
                ToggleCapsLock();
        }

        public void KeyUp(int virtualKeyCode, bool extendedKey = false) => Record($"up {virtualKeyCode}");

        /// <summary>
        /// There is nothing to check, since the state changes only through this class.
        /// </summary>
        public void CheckForCapsLockChanged()
        {
        }

        private void ToggleCapsLock()
        {
            _capsLock = !_capsLock;
            // The event is raised synchronously, on the thread that sent the key.
            CapsLockStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Record(string line)
        {
            lock (_input)
            {
                _input.Add(line);
            }
        }
    }

    /// <summary>Keys for the web browser go to the browser itself; caps lock is the desktop's.</summary>
    private class StandInWebBrowserKeySender : IWebBrowserKeySender
    {
        private readonly StandInKeySender _desktop;

        public StandInWebBrowserKeySender(StandInKeySender desktop)
        {
            _desktop = desktop;
        }

        /// <summary>
        /// Null until set. While it is null, keys, downs, ups and presses are dropped, and none of
        /// them is recorded in Input either way.
        /// </summary>
        public WebBrowserContainer WebBrowser { get; set; }

        /// <summary>
        /// Handlers are attached to the desktop sender's own event, so they see that sender as the
        /// event's sender.
        /// </summary>
        public event EventHandler CapsLockStateChanged
        {
            add => _desktop.CapsLockStateChanged += value;
            remove => _desktop.CapsLockStateChanged -= value;
        }

        public bool CapsLockState => _desktop.CapsLockState;

        public void SendKeys(string input, bool batchInput) => WebBrowser?.SendKeys(input, batchInput);

        public string EscapeString(string text) => _desktop.EscapeString(text);

        public void KeyDown(int virtualKeyCode, bool extendedKey = false) => WebBrowser?.KeyDown(virtualKeyCode);

        public void KeyUp(int virtualKeyCode, bool extendedKey = false) => WebBrowser?.KeyUp(virtualKeyCode);

        public void KeyPress(int virtualKeyCode) => WebBrowser?.KeyPress(virtualKeyCode);

        public void CheckForCapsLockChanged()
        {
        }
    }

    private class StandInMousePointer : IMousePointer
    {
        private readonly List<string> _input;
        private readonly Action<Int32Point> _moved;
        private Int32Point _position;

        public StandInMousePointer(List<string> input, Int32Point position, Action<Int32Point> moved)
        {
            _input = input;
            _position = position;
            _moved = moved;
        }

        public Int32Point Position
        {
            get => _position;
            set
            {
                // Setting the same position raises nothing. Moves are never written to Input; only
                // wheel and button actions are, each stamped with the pointer's current position.
                if (_position == value)
                    return;
                _position = value;
                _moved(value);
            }
        }

        /// <summary>
        /// The interactive flag is ignored. MoveWheel with -120 at 960,540 records "wheel -120 at
        /// 960,540".
        /// </summary>
        public void MoveWheel(int amount, bool interactive) => Record($"wheel {amount}");

        public void ButtonDown(MouseButton button) => Record($"{button} down");

        public void ButtonUp(MouseButton button) => Record($"{button} up");

        /// <summary>
        /// The button is written by its enum name, followed by the action and the position.
        /// </summary>
        public void SingleClick(MouseButton button) => Record($"{button} click");

        public void DoubleClick(MouseButton button) => Record($"{button} double click");

        public void ShowMouse()
        {
        }

        private void Record(string action)
        {
            lock (_input)
            {
                _input.Add($"{action} at {_position.X},{_position.Y}");
            }
        }
    }

    private class StandInScreens : IMonitorInfoCollection
    {
        private readonly MonitorInfo _screen;

        public StandInScreens(Int32Rect bounds)
        {
            // A single monitor, built with the same rectangle for both arguments.
            _screen = new MonitorInfo(bounds, bounds);
        }

        public IEnumerable<MonitorInfo> All => new[] { _screen };

        /// <summary>
        /// A point outside the one screen finds no screen and gives null.
        /// </summary>
        public MonitorInfo ScreenAtPoint(int x, int y) => _screen.Bounds.Contains(x, y) ? _screen : null;

        public Int32Rect CombinedResolution => _screen.Bounds;

        public double PrimaryOrientation => 0;
    }

    /// <summary>The keyboard layout of this computer's language, the only one installed.</summary>
    private class StandInKeyboards : IKeyboardCollection
    {
        /// <summary>
        /// Read once, when the object is made; later changes to the current culture are not seen.
        /// </summary>
        private readonly int _layout = CultureInfo.CurrentCulture.KeyboardLayoutId;

        public event EventHandler KeyboardLayoutChanged;

        public IEnumerable<int> All => new[] { _layout };

        public int KeyboardLayoutForCurrentThread
        {
            get => _layout;
            // Writes are ignored, since only one layout exists.
            set { }
        }

        /// <summary>
        /// Raises the change event even though the layout stays the same.
        /// </summary>
        public void NextKeyboardForCurrentThread() => KeyboardLayoutChanged?.Invoke(this, EventArgs.Empty);

        public int KeyboardForActiveThread
        {
            get => _layout;
            set { }
        }

        public void NextKeyboardForActiveThread() => KeyboardLayoutChanged?.Invoke(this, EventArgs.Empty);
    }

    private class StandInWindowCollection : IWindowCollection
    {
        /// <summary>
        /// Guards the window list. All hands out a copy taken under this lock, so callers can
        /// enumerate while windows open and close.
        /// </summary>
        private readonly object _lock = new object();
        private readonly List<StandInWindow> _windows = new List<StandInWindow>();
        private readonly Int32Rect _screen;
        private StandInWindow _current;
        /// <summary>
        /// Interlocked.Increment returns the raised value, so the first handle is 0x10001 for the
        /// desktop, then 0x10002 for the program's window, and 0x10003 for the first program run.
        /// </summary>
        private long _nextHandle = 0x10000;

        public StandInWindowCollection(Int32Rect screen, string gridWindowTitle)
        {
            _screen = screen;
            // The desktop covers the whole screen and stays first in the list.
            _windows.Add(new StandInWindow(this, NextHandle(), "Desktop", null, screen, RunProgramType.Normal) { IsDesktop = true });
            // The program's window is the bottom quarter of the screen and is current at the
            // start. On a 1920 by 1080 screen at 0,0 it sits at 0,810, sized 1920 by 270.
            _current = new StandInWindow(this, NextHandle(), gridWindowTitle, null,
                                         new Int32Rect(screen.X, screen.Y + screen.Height * 3 / 4, screen.Width, screen.Height / 4), RunProgramType.Normal) { IsGridWindow = true };
            _windows.Add(_current);
            GridWindow = _current;
        }

        public event EventHandler ApplicationWindowsChanged;
        public event EventHandler CurrentWindowChanged;

        public IEnumerable<IWindow> All
        {
            get { lock (_lock) return _windows.ToList(); }
        }

        /// <summary>
        /// IsVisible is always true, so this drops only the desktop and the program's window;
        /// minimised programs are still listed.
        /// </summary>
        public IEnumerable<IWindow> ApplicationWindows => All.Where(w => w.IsVisible && !w.IsDesktop && !w.IsGridWindow);

        public IWindow CurrentWindow => _current;

        public IWindow GridWindow { get; }

        /// <summary>The window in front at the point: the current window first, then the others, newest first.</summary>
        public IWindow WindowAtPoint(int x, int y, CancellationToken token = default)
        {
            // Windows are kept only when they are not minimised and contain the point. The list is
            // then reversed so later-opened windows come first, and the current window wins
            // whenever it is among them.
            var windows = All.Where(w => w.WindowState != WindowState.Minimized && w.Position.Contains(x, y)).Reverse().ToList();
            return windows.Contains(_current) ? _current : windows.FirstOrDefault();
        }

        /// <summary>
        /// Only file names are compared, ignoring case, so a full path matches a window opened from
        /// a different folder.
        /// </summary>
        public IWindow FindExeWindow(string exeName) =>
            ApplicationWindows.FirstOrDefault(w => string.Equals(w.ExeName, System.IO.Path.GetFileName(exeName), StringComparison.OrdinalIgnoreCase));

        public void Open(string fileName, RunProgramType runProgramType)
        {
            // A new window is half the screen each way and centred: on 1920 by 1080 at 0,0 it is
            // 960 by 540 at 480,270.
            var width = _screen.Width / 2;
            var height = _screen.Height / 2;
            var window = new StandInWindow(this, NextHandle(), System.IO.Path.GetFileNameWithoutExtension(fileName), fileName,
                                           new Int32Rect(_screen.X + width / 2, _screen.Y + height / 2, width, height), runProgramType);
            lock (_lock)
            {
                _windows.Add(window);
            }
            // The list change is announced before the new window becomes current.
            ApplicationWindowsChanged?.Invoke(this, EventArgs.Empty);
            Activate(window);
        }

        public void Activate(StandInWindow window)
        {
            // Returning early means CurrentWindowChanged fires only on a real change.
            if (_current == window)
                return;
            _current = window;
            CurrentWindowChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Deactivate(StandInWindow window)
        {
            // Focus passes to the newest other window that is neither minimised nor the desktop,
            // which may be the program's window; failing that, it passes to the desktop. When this
            // is called from Close, the window is already out of the list.
            if (_current == window)
                Activate(All.OfType<StandInWindow>().LastOrDefault(w => w != window && w.WindowState != WindowState.Minimized && !w.IsDesktop) ?? (StandInWindow)All.First(w => w.IsDesktop));
        }

        public void Close(StandInWindow window)
        {
            lock (_lock)
            {
                _windows.Remove(window);
            }
            Deactivate(window);
            ApplicationWindowsChanged?.Invoke(this, EventArgs.Empty);
        }

        public Int32Rect Screen => _screen;

        private IntPtr NextHandle() => new IntPtr(Interlocked.Increment(ref _nextHandle));
    }

    private class StandInWindow : IWindow
    {
        private readonly StandInWindowCollection _owner;
        /// <summary>
        /// Set only when maximising from Normal, and read back by Restore.
        /// </summary>
        private Int32Rect _restoredPosition;

        public StandInWindow(StandInWindowCollection owner, IntPtr hWnd, string title, string fileName, Int32Rect position, RunProgramType runProgramType)
        {
            _owner = owner;
            HWnd = hWnd;
            Title = title;
            // Null for the desktop and the program's window, which have no file.
            ExeName = fileName == null ? null : System.IO.Path.GetFileName(fileName);
            LauncherString = fileName;
            Position = position;
            RunProgramType = runProgramType;
        }

        public IntPtr HWnd { get; }
        public string Title { get; }
        public string ShortTitle => Title;
        public string ExeName { get; }
        public string DisplayName => Title;
        public string LauncherString { get; }
        public WindowState WindowState { get; private set; }
        public bool IsVisible => true;
        public bool IsDesktop { get; init; }
        public Int32Rect Position { get; set; }
        public ISymbol Icon => new LibrarySymbol("[GRID3X]window.wmf");
        public Color WindowThemeColor => Colors.White;
        public bool IsGridWindow { get; init; }
        public RunProgramType RunProgramType { get; }

        /// <summary>
        /// Focus does not restore a minimised window; it becomes current while staying minimised.
        /// </summary>
        public void SetFocus() => _owner.Activate(this);

        public void Minimise()
        {
            WindowState = WindowState.Minimized;
            // If this window was current, focus moves on; otherwise only its state changes.
            _owner.Deactivate(this);
        }

        public void Maximise()
        {
            // Maximising an already maximised window keeps the first saved position. Maximising
            // from minimised saves nothing, so Restore later returns whatever was saved last.
            if (WindowState == WindowState.Normal)
                _restoredPosition = Position;
            WindowState = WindowState.Maximized;
            Position = _owner.Screen;
        }

        public void Restore()
        {
            // Restoring from minimised leaves Position as it was and does not make the window
            // current.
            if (WindowState == WindowState.Maximized)
                Position = _restoredPosition;
            WindowState = WindowState.Normal;
        }

        public void Close() => _owner.Close(this);

        public override string ToString() => Title;
    }
}
