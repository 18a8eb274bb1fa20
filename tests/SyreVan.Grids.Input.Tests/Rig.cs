// The surroundings of the input library in these tests. The grid (cells, target provider, rest state,
// indicators, command repeater, auditory feedback) stands where the grid viewer of SyreVan.Grids.Grid3 goes, the devices
// stand where the hardware of SyreVan.Grids.Input.Desktop goes (they are built from the library's own Switches, Screen, Axes and
// Keyboard behaviours, which the tests press and move), and ManualTick is a frame tick the tests move by hand.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.UI;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Grid3.App;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Connectors;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Processors.GroupScanning;
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Tests
{
    /// <summary>A frame tick the test moves by hand: each step of <see cref="Advance"/> is one tick.</summary>
    public sealed class ManualTick : ITimerTickService
    {
        /// <summary>
        /// Each tick moves Now by 10 ms, so one second of Advance raises 100 ticks.
        /// </summary>
        public static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(10);

        public event EventHandler Tick;

        /// <summary>
        /// Starts at the wall-clock time of construction and then moves only through Advance, so it
        /// drifts apart from DateTime.Now as a test runs.
        /// </summary>
        public DateTime Now { get; private set; } = DateTime.Now;

        /// <summary>
        /// Ticks until the sum of frames reaches the time, rounding up: 0.05 s raises 5 ticks,
        /// while 0.015 s raises 2 and moves Now by 20 ms. Now is moved before each Tick is raised,
        /// so handlers read the new time, and they run on the calling thread before Advance
        /// returns.
        /// </summary>
        public void Advance(TimeSpan time)
        {
            for (var passed = TimeSpan.Zero; passed < time; passed += Frame)
            {
                Now += Frame;
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Holds nothing to release; handlers stay attached to Tick.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A cell of the grid, highlighted through the library's own highlight view model.</summary>
    public class Cell : HighlightViewModel, ITarget, IProgressProperties
    {
        /// <summary>
        /// GetCommands returns this same array on every call, whatever callback or access method is
        /// passed, and an empty array makes the cell not activatable.
        /// </summary>
        private readonly Command[] _commands;
        private readonly ProlongedCommandObserver _prolongedCommandObserver;

        public Cell(string name, int column, int row, params Command[] commands)
        {
            Name = name;
            GridCoordinates = new GridCoordinates(column, row);
            // Each cell is 100 pixels square at column × 100, row × 100: column 2, row 1 spans
            // (200, 100) to (300, 200).
            ScreenBounds = new Rect(column * 100, row * 100, 100, 100);
            _commands = commands;
            AudioDescription = new AudioDescription(new UserLanguage(), name);
            // The prolonged command flag and its change event are both delegated to this observer.
            _prolongedCommandObserver = new ProlongedCommandObserver(this);
        }

        public string Name { get; }
        public Rect ScreenBounds { get; set; }
        public GridCoordinates GridCoordinates { get; }
        public int ScanBlock { get; set; }
        public bool IsVisible => true;
        public string VoiceLabel => Name;
        public AudioDescription AudioDescription { get; }
        /// <summary>
        /// Row, column and scan block announcements all reuse the cell's own description.
        /// </summary>
        public AudioDescription RowAudioDescription => AudioDescription;
        public AudioDescription ColumnAudioDescription => AudioDescription;
        public AudioDescription ScanBlockAudioDescription => AudioDescription;
        public bool IsRest { get; set; }
        /// <summary>
        /// The rest flag is the same for every access device type.
        /// </summary>
        public bool IsRestCell(AccessDeviceType accessType) => IsRest;
        public bool IsActivatable(AccessDeviceType accessType) => _commands.Any();
        public IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod) => _commands;
        public bool IsWorkspace => false;
        public bool IsFastTypingTarget { get; set; }
        public bool UnhighlightDuringScan => true;

        public bool IsExecutingProlongedCommand
        {
            get => _prolongedCommandObserver.IsExecutingProlongedCommand;
            set => _prolongedCommandObserver.IsExecutingProlongedCommand = value;
        }

        public event EventHandler ExecutingProlongedCommandChanged
        {
            add => _prolongedCommandObserver.ExecutingProlongedCommandChanged += value;
            remove => _prolongedCommandObserver.ExecutingProlongedCommandChanged -= value;
        }

        /// <summary>
        /// A cell counts as lit when its highlight border has any colour but transparent or it has
        /// a background colour; Lit in the test base collects cells by this.
        /// </summary>
        public bool IsLit => HighlightBorderColor != Colors.Transparent || HighlightBackgroundColor != null;

        /// <summary>
        /// Written by the input library through IProgressProperties while a dwell or hold counts
        /// down; tests read Progress and ProgressStyle.
        /// </summary>
        public double Progress { get; set; }
        public CountdownIndicatorStyle ProgressStyle { get; set; }
        public ProgressDirection ProgressDirection { get; set; }
        public Color ProgressColour { get; set; }

        /// <summary>
        /// A cell prints as its name in assertion output.
        /// </summary>
        public override string ToString() => Name;
    }

    /// <summary>A cell that indicates the state of its commands (as a caps-lock cell does).</summary>
    public sealed class IndicatorCell : Cell, IIndicator
    {
        public IndicatorCell(string name, int column, int row, params Command[] commands) : base(name, column, row, commands)
        {
        }

        /// <summary>
        /// Red while locked and light green otherwise; the rest indicator flag plays no part.
        /// </summary>
        public Color GetIndicatorColour(bool isLocked, bool isRestIndicator) => isLocked ? Colors.Red : Colors.LightGreen;
    }

    /// <summary>
    /// Stands in for the speech recogniser device of the hardware layer: it hears the cells' labels that input gives
    /// it, and <see cref="Hear"/> reports the cell whose label was spoken.
    /// </summary>
    public sealed class Voice : IVoiceRecognitionDevice, ITargetActivator
    {
        /// <summary>
        /// Replaced as a whole by UpdateTargets, where a null sequence leaves it empty.
        /// </summary>
        public List<ITarget> Targets { get; } = new List<ITarget>();
        /// <summary>
        /// The device's one behaviour is the voice itself, through its ITargetActivator side.
        /// </summary>
        public IEnumerable<IInputBehaviour> Behaviours => new IInputBehaviour[] { this };
        public event EventHandler<ActivateTargetEventArgs> ActivateTarget;

        public void UpdateTargets(IEnumerable<ITarget> targets)
        {
            Targets.Clear();
            Targets.AddRange(targets ?? Enumerable.Empty<ITarget>());
        }

        /// <summary>
        /// Single throws unless exactly one target has that label, so a phrase matching no cell or
        /// two cells fails the test; the event is stamped with wall-clock time, not the manual
        /// tick.
        /// </summary>
        public void Hear(string phrase) => ActivateTarget?.Invoke(this, new ActivateTargetEventArgs(Targets.Single(t => t.VoiceLabel == phrase), DateTime.Now));

        public void Dispose()
        {
        }
    }

    /// <summary>Stands in for the catalogue of known hardware: it knows no device by name.</summary>
    public sealed class NoKnownHardware : IKnownHardware
    {
        public List<AccessibleHardwareButtonDefinition> AccessibleHardwareButtonDefinitions { get; } = new List<AccessibleHardwareButtonDefinition>();
        /// <summary>
        /// Every lookup answers with the fallback it was given.
        /// </summary>
        public string Get(string id, KnownHardwareType type, string fallback) => fallback;
        /// <summary>
        /// Leaves new user settings untouched.
        /// </summary>
        public void ApplyKnownDeviceNewUserSettingDefaults(UserSettings userSettings) { }
    }

    /// <summary>One activation the grid was asked for.</summary>
    public record Activation(ITarget Trigger, List<Command> Commands, UserAccessMethod AccessMethod);

    /// <summary>The grid viewer's side of input: its cells, what it activates, its rest state and its sounds.</summary>
    public sealed class Grid : ITargetProvider, IRestStateService, IIndicatorStatusOwner, ICommandRepeater, IAuditoryFeedback
    {
        /// <summary>
        /// Rest state per access device type; a type never set counts as not resting.
        /// </summary>
        private readonly Dictionary<AccessDeviceType, bool> _rest = new Dictionary<AccessDeviceType, bool>();

        public List<Cell> Cells { get; } = new List<Cell>();
        /// <summary>
        /// Filled by ActivateCommands and taken one entry per NextActivation or NothingActivated
        /// call, in the order added; entries not taken stay for later calls in the same test.
        /// </summary>
        public BlockingCollection<Activation> Activations { get; } = new BlockingCollection<Activation>();
        /// <summary>
        /// PlayFeedback queues only the sound type here; the audio description is dropped.
        /// </summary>
        public ConcurrentQueue<AuditoryFeedbackType> Sounds { get; } = new ConcurrentQueue<AuditoryFeedbackType>();
        public List<UserAccessMethod> Repeats { get; } = new List<UserAccessMethod>();
        public Desktop Desktop { get; } = new Desktop();
        public ConcurrentQueue<Int32Point> ComputerControlClicks { get; } = new ConcurrentQueue<Int32Point>();
        public bool PendingComputerControlAction { get; set; }

        /// <summary>
        /// Throws unless exactly one cell has the name.
        /// </summary>
        public Cell this[string name] => Cells.Single(c => c.Name == name);

        /// <summary>The activated cell (its name), waiting for the activation to reach the grid.</summary>
        public string NextActivation(double seconds = 5)
        {
            // Blocks for up to the given wall-clock seconds and fails the test with a message if
            // nothing arrives; a trigger that is not a Cell, such as the Desktop, gives null.
            Assert.True(Activations.TryTake(out var activation, TimeSpan.FromSeconds(seconds)), "No cell was activated");
            return (activation.Trigger as Cell)?.Name;
        }

        /// <summary>
        /// Waits 0.3 s of wall-clock time by default; an activation arriving in that time is taken
        /// from the queue and the result is false.
        /// </summary>
        public bool NothingActivated(double seconds = 0.3) => !Activations.TryTake(out _, TimeSpan.FromSeconds(seconds));

        /// <summary>
        /// Covers exactly the 3 × 3 cells, and IsWindowAtPoint tests points against it, so a point
        /// such as (800, 600) counts as off the grid's window.
        /// </summary>
        public Rect ScreenBounds { get; set; } = new Rect(0, 0, 300, 300);
        public CancelScanViewModel CancelScanViewModel { get; } = new CancelScanViewModel();
        public IDesktopTarget DesktopTarget => Desktop;
        public DwellDisplayer DwellDisplayer { get; } = new DwellDisplayer();
        public IDesktopDwellDisplayer DesktopDwellDisplayer => DwellDisplayer;
        public bool HasCreatedDesktopTarget => true;
        public bool HasCreatedDesktopDwellDisplayer => true;
        public bool IsComputerControl { get; set; }
        /// <summary>
        /// The device type plays no part; tests set PendingComputerControlAction directly.
        /// </summary>
        public bool HasPendingComputerControlAction(AccessDeviceType deviceType) => PendingComputerControlAction;

        /// <summary>
        /// Records the point and runs onCompleted at once on the calling thread.
        /// </summary>
        public void ActivateComputerControlAction(Int32Point point, AccessDeviceType deviceType, Action onCompleted)
        {
            ComputerControlClicks.Enqueue(point);
            onCompleted();
        }

        /// <summary>
        /// Copies the commands into the record before running the callback, which may be null.
        /// </summary>
        public void ActivateCommands(IEnumerable<Command> commands, ITarget trigger, Action activatedCallback, UserAccessMethod accessMethod)
        {
            Activations.Add(new Activation(trigger, commands.ToList(), accessMethod));
            activatedCallback?.Invoke();
        }

        public UserLanguage Language { get; } = new UserLanguage();
        /// <summary>
        /// Builds a new collection over the Cells list as it stands at the time of the call.
        /// </summary>
        public TargetCollection CreateTargets() => new TargetCollection(Cells);
        /// <summary>
        /// The point plays no part; only the device type's rest state counts.
        /// </summary>
        public bool IsResting(AccessDeviceType deviceType, Point point) => GetRestState(deviceType);
        public bool IsWindowAtPoint(int x, int y, CancellationToken cancellationToken) => ScreenBounds.Contains(x, y);
        public bool IsFastTypingEnabled => false;
        public bool IsWindowMinimised => false;
        public event EventHandler<AccessTypeEventArgs> TargetsAvailable;

        /// <summary>The grid shows new cells.</summary>
        public void Show(params Cell[] cells)
        {
            // Replaces every cell, then raises TargetsAvailable with default arguments that carry
            // no access type.
            Cells.Clear();
            Cells.AddRange(cells);
            TargetsAvailable?.Invoke(this, new AccessTypeEventArgs());
        }

        public bool GetRestState(AccessDeviceType deviceType) => _rest.TryGetValue(deviceType, out var rest) && rest;

        /// <summary>
        /// Stores the state, then raises RestStateChanged and TargetsAvailable in that order, both
        /// for the same access type.
        /// </summary>
        public void SetRestState(AccessDeviceType accessType, bool restState)
        {
            _rest[accessType] = restState;
            RestStateChanged?.Invoke(this, new AccessTypeEventArgs(accessType));
            TargetsAvailable?.Invoke(this, new AccessTypeEventArgs(accessType));
        }

        public event EventHandler<AccessTypeEventArgs> RestStateChanged;

        public Dictionary<string, IndicatorStatus> IndicatorStates { get; } = new Dictionary<string, IndicatorStatus>();

        public event EventHandler<IndicatorStateChangedEventArgs> IndicatorStatusChanged;

        /// <summary>
        /// Takes the status of the first command by its definition ID, Off when that ID was never
        /// set. An empty list gives the enum's default value, and isRestIndicator is always false.
        /// </summary>
        public IndicatorStatus GetIndicatorStatus(List<Command> commands, out bool isRestIndicator)
        {
            isRestIndicator = false;
            return commands.Select(c => IndicatorStates.TryGetValue(c.CommandDefinition.ID, out var s) ? s : IndicatorStatus.Off).FirstOrDefault();
        }

        /// <summary>
        /// Key-based lookups are always Off.
        /// </summary>
        public IndicatorStatus GetIndicatorStatus(IIndicatorStateKey key) => IndicatorStatus.Off;

        public void SetIndicatorStatus(IIndicatorStateKey key, IndicatorStatus value, object sender = null, bool notifyListeners = true)
        {
        }

        /// <summary>
        /// Stores the status under the command ID and raises IndicatorStatusChanged with null
        /// arguments, so handlers learn only that some status changed.
        /// </summary>
        public void SetIndicator(string commandId, IndicatorStatus status)
        {
            IndicatorStates[commandId] = status;
            IndicatorStatusChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Records one entry per repeat request, with the access method that asked.
        /// </summary>
        public void RepeatLastCommands(UserAccessMethod accessMethod) => Repeats.Add(accessMethod);

        public void PlayFeedback(AuditoryFeedbackType soundFeedbackType, AudioDescription audioDescription = null) => Sounds.Enqueue(soundFeedbackType);
    }

    /// <summary>Stands in for the operating system's desktop under computer control: it records where the mouse goes.</summary>
    public sealed class Desktop : ITarget, IDesktopTarget
    {
        /// <summary>
        /// One entry per MoveMouse call, in order; the device type is dropped.
        /// </summary>
        public ConcurrentQueue<Point> MouseMoves { get; } = new ConcurrentQueue<Point>();
        /// <summary>
        /// A 1920 × 1080 screen, the same area as ZoomBounds.
        /// </summary>
        public Rect ScreenBounds { get; set; } = new Rect(0, 0, 1920, 1080);
        public GridCoordinates GridCoordinates => default;
        public int ScanBlock => 0;
        public bool IsVisible => true;
        public string VoiceLabel => null;
        public int ZIndex => 0;
        public AudioDescription AudioDescription => null;
        public AudioDescription RowAudioDescription => null;
        public AudioDescription ColumnAudioDescription => null;
        public AudioDescription ScanBlockAudioDescription => null;
        public bool IsRestCell(AccessDeviceType accessType) => false;
        public bool IsActivatable(AccessDeviceType accessType) => true;
        public IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod) => Enumerable.Empty<Command>();
        public bool IsWorkspace => false;
        public bool IsFastTypingTarget => false;
        public bool UnhighlightDuringScan => false;
        public bool IsExecutingProlongedCommand { get; set; }
        public event EventHandler ExecutingProlongedCommandChanged { add { } remove { } }
        /// <summary>
        /// Fixed zoom values, and ZoomOwner is null at all times.
        /// </summary>
        public double ZoomRadius => 100;
        public Int32Rect ZoomBounds => new Int32Rect(0, 0, 1920, 1080);
        public Processors.Pointer.ZoomToClickDesktopProcessor ZoomOwner => null;
        /// <summary>
        /// One entry per HandleInput call, keeping the processor so tests can read its
        /// magnification and zoom time.
        /// </summary>
        public ConcurrentQueue<(Point Point, Processors.Pointer.ZoomToClickDesktopProcessor Zoom)> ZoomInput { get; } = new ConcurrentQueue<(Point, Processors.Pointer.ZoomToClickDesktopProcessor)>();
        /// <summary>
        /// Counts every Cancel call, whichever processor is passed.
        /// </summary>
        public int ZoomCancels { get; private set; }
        public void HandleInput(Point point, Processors.Pointer.ZoomToClickDesktopProcessor processor) => ZoomInput.Enqueue((point, processor));
        public void Cancel(Processors.Pointer.ZoomToClickDesktopProcessor processor = null) => ZoomCancels++;
        public void MoveMouse(Point point, AccessDeviceType deviceType) => MouseMoves.Enqueue(point);
        /// <summary>
        /// Always default, whatever MouseMoves holds.
        /// </summary>
        public Int32Point LastMouseMovePoint => default;
        public void Dispose() { }
    }

    /// <summary>Stands in for the grid viewer's dwell ring on the desktop: it records the dwell it is asked to show.</summary>
    public sealed class DwellDisplayer : IDesktopDwellDisplayer
    {
        /// <summary>
        /// Set by Start and replaced by each later Start; Cancel leaves it in place.
        /// </summary>
        private Action<Point> _onCompleted;

        public Point? StartedAt { get; private set; }
        public TimeSpan Duration { get; private set; }
        public bool IsDwelling => StartedAt != null;

        /// <summary>
        /// A new Start overwrites any dwell in progress without cancelling it first.
        /// </summary>
        public void Start(Point point, TimeSpan duration, Action<Point> onCompleted)
        {
            StartedAt = point;
            Duration = duration;
            _onCompleted = onCompleted;
        }

        /// <summary>
        /// Moves are ignored, so StartedAt keeps the point where the dwell began.
        /// </summary>
        public void Move(Point point)
        {
        }

        /// <summary>
        /// Clears only the start point, which makes IsDwelling false; Complete then throws because
        /// StartedAt has no value.
        /// </summary>
        public void Cancel() => StartedAt = null;

        /// <summary>The ring has run its time.</summary>
        public void Complete() => _onCompleted(StartedAt.Value);

        /// <summary>
        /// Progress properties keep whatever is set and raise no change notifications, as
        /// PropertyChanged below keeps no handlers.
        /// </summary>
        public double Progress { get; set; }
        public CountdownIndicatorStyle ProgressStyle { get; set; }
        public ProgressDirection ProgressDirection { get; set; }
        public Color ProgressColour { get; set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
    }

    /// <summary>A device: the behaviours it offers.</summary>
    public sealed class Device : IInputDevice
    {
        /// <summary>
        /// Keeps the behaviour instances it is given, so devices made by Devices share the same
        /// Switches, Screen, Axes and Keyboard objects.
        /// </summary>
        public Device(params IInputBehaviour[] behaviours) => Behaviours = behaviours;
        public IEnumerable<IInputBehaviour> Behaviours { get; }
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Only marks the device disposed; its behaviours are not disposed and stay usable by other
        /// devices.
        /// </summary>
        public void Dispose() => IsDisposed = true;
    }

    /// <summary>Stands in for the Lorladex (Lake) Bluetooth switch service of the hardware layer: no such switches here.</summary>
    public sealed class NoLakeHardware : ILakeHardwareService
    {
        /// <summary>
        /// No Lake hardware is reported and CreateLakeSwitches returns null.
        /// </summary>
        public bool IsLakeHardwareAvailable => false;
        public IInputDevice CreateLakeSwitches() => null;
    }

    /// <summary>The devices of the computer, as the hardware layer would make them.</summary>
    public sealed class Devices : IInputDeviceFactory, IGridPadAccessibleHardware
    {
        /// <summary>
        /// Behaviours are created once per Devices and each Create method wraps them in a new
        /// Device, so a test presses the same objects whichever device input built.
        /// </summary>
        public Switches SwitchBox { get; } = new Switches(8);
        public Axes JoystickAxes { get; } = new Axes();
        public Switches JoystickButtons { get; } = new Switches(16);
        public Keyboard Keyboard { get; } = new Keyboard();
        public Screen Mouse { get; } = new Screen();
        public Switches MouseButtons { get; } = new Switches(3);
        public Screen TouchScreen { get; } = new Screen();
        public Switches Touches { get; } = new Switches(1);
        public Func<IEyeGazeSettings, ITargetProvider, ITimerFactory, IInputDevice> EyeGaze { get; set; }
        public Voice Voice { get; } = new Voice();

        public IInputDevice CreateJoystickDevice() => new Device(JoystickButtons, JoystickAxes);
        public IInputDevice CreateKeyboardDevice(Storage.Common.DisablingTokenSource disablingTokenSource) => new Device(Keyboard);
        /// <summary>
        /// The mouse device and the global mouse device share MouseButtons, and the inputManager
        /// argument plays no part.
        /// </summary>
        public IInputDevice CreateMouseDevice(InputManager inputManager) => new Device(Mouse, MouseButtons);
        public IInputDevice CreateGlobalMouseDevice() => new Device(MouseButtons);
        /// <summary>
        /// Touch position comes from TouchScreen and touch contact from Touches switch 0, as
        /// PointerTests drives them.
        /// </summary>
        public IInputDevice CreateTouchDevice() => new Device(TouchScreen, Touches);
        public IInputDevice CreateSensoryDevice() => new Device(SwitchBox);
        /// <summary>
        /// Null when no EyeGaze delegate is set, which holds unless a test such as EyeGazeTests
        /// assigns one.
        /// </summary>
        public IInputDevice CreateEyeGazeDevice(IEyeGazeSettings settings, ITargetProvider targetProvider, ITimerFactory timerFactory) => EyeGaze?.Invoke(settings, targetProvider, timerFactory);
        /// <summary>
        /// Returns the same Voice instance every time, whatever provider, rest service or settings
        /// are passed.
        /// </summary>
        public IVoiceRecognitionDevice CreateVoiceRecognitionDevice(ITargetProvider targetProvider, IRestStateService restStateService, VoiceRecognitionAccessMethod settings) => Voice;
        /// <summary>
        /// Devices answers as the accessible hardware itself, ignoring the button config.
        /// </summary>
        public IGridPadAccessibleHardware CreateGridPadAccessibleHardware(AccessibleButtonConfig accessibleButtonConfig) => this;

        /// <summary>
        /// No eye gaze targets, no touch buttons connector and no firmware config controller are
        /// offered.
        /// </summary>
        public IReadOnlyCollection<ITarget> CreateEyeGazeTargets() => new ITarget[0];
        public IConnector CreateGridPadTouchButtonsConnector(ITargetProvider targetProvider, IRestStateService restStateService, IAuditoryFeedback auditoryFeedback,
            InputManager inputManager, Color? highlightColour, ProcessorTargetPopulator targetPopulator) => null;
        /// <summary>
        /// Reports no controller, with a null disposable.
        /// </summary>
        public bool CreateFirmwareConfigController(InputManager inputManager, IRestStateService restStateService, out IDisposable disposable)
        {
            disposable = null;
            return false;
        }
    }

    /// <summary>
    /// The program's UI thread and services, a grid of three rows of three cells, the devices and the user's
    /// access settings; <see cref="Start"/> opens the input session over them as the grid viewer does.
    /// </summary>
    public abstract class InputTestBase : IDisposable
    {
        /// <summary>
        /// The program's UI dispatcher, registered as IDispatcher in the constructor.
        /// </summary>
        protected readonly HeadlessDispatcher Dispatcher = new HeadlessDispatcher();
        protected readonly ManualTick Tick = new ManualTick();
        /// <summary>
        /// Built in the constructor because it needs both the dispatcher and the tick. It gets a
        /// function returning the manual tick, and the tests' dwell and hold timings follow Wait
        /// moving that tick.
        /// </summary>
        protected readonly TimerFactory Timers;
        protected readonly Grid Grid = new Grid();
        protected readonly Devices Devices = new Devices();
        protected readonly UserAccessSettings Access = new UserAccessSettings();
        protected readonly AccessDevicesSettings DeviceSettings = new AccessDevicesSettings();
        protected readonly TemporarySettings TemporarySettings = new TemporarySettings();
        protected readonly ScreenPointRenderer Renderer = new ScreenPointRenderer();
        /// <summary>
        /// Null until Start; Dispose skips it while still null.
        /// </summary>
        protected InputManager Input;

        protected InputTestBase()
        {
            Timers = new TimerFactory(Dispatcher, () => Tick);
            ServiceContainer.GlobalInstance.AddService<IDispatcher>(Dispatcher);
            ServiceContainer.GlobalInstance.AddService<ITimerFactory>(Timers);
            ServiceContainer.GlobalInstance.AddService<IAuditoryFeedback>(Grid);
            ServiceContainer.GlobalInstance.AddService<ILakeHardwareService>(new NoLakeHardware());
            ServiceContainer.GlobalInstance.AddService<IKnownHardware>(new NoKnownHardware());
            // The telemetry service gets a fresh client, with its other dependencies left null.
            ServiceContainer.GlobalInstance.AddService<IGridTelemetryService>(new GridTelemetryService(new TelemetryClient(), null, null, null, new GridPhoneTelemetryService()));
            // The default switch adapter for every test; a test wanting another adapter sets it
            // before Start, as PointerTests does.
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.Sensory;
            Access.SwitchSettings.AcceptOnSwitchPress = false;
            // Fills the grid row by row: row 1, column 2 becomes "b3", and each cell gets one
            // speak command, so every cell is activatable.
            for (var row = 0; row < 3; row++)
            {
                for (var column = 0; column < 3; column++)
                {
                    Grid.Cells.Add(new Cell($"{(char)('a' + row)}{column + 1}", column, row, new Command(SpeakCommandDefinition.Instance)));
                }
            }
        }

        /// <summary>
        /// Marks the method enabled, appends it to the user's access methods and returns the same
        /// object for further setup. Tests call it before Start, which hands Access to the input
        /// profile.
        /// </summary>
        protected T Enable<T>(T accessMethod) where T : UserAccessMethod
        {
            accessMethod.IsEnabled = true;
            Access.AccessMethods.Add(accessMethod);
            return accessMethod;
        }

        /// <summary>
        /// The input profile is built by a factory function, with the grid filling several of its
        /// roles at once beside the devices, settings and renderer.
        /// </summary>
        protected InputManager Start()
        {
            Input = InputManager.CreateInputManager(Grid, DeviceSettings,
                () => new InputProfile(Devices, Grid, Grid, Grid, DeviceSettings, Access, Grid, Renderer, TemporarySettings), false);
            return Input;
        }

        /// <summary>Presses a switch of the switch box for the given time, the frame tick running.</summary>
        protected void Press(int switchNumber, double seconds = 0.05)
        {
            // Switches are numbered from 1 here and from 0 on the switch box, so Press(1) presses
            // index 0. Down and up are stamped with the tick's time before and after the press
            // time is ticked, 5 ticks by default.
            Devices.SwitchBox.OnDown(switchNumber - 1, Tick.Now);
            Tick.Advance(TimeSpan.FromSeconds(seconds));
            Devices.SwitchBox.OnUp(switchNumber - 1, Tick.Now);
        }

        /// <summary>
        /// Advances ticked time on the calling thread, while wall-clock time barely moves.
        /// </summary>
        protected void Wait(double seconds) => Tick.Advance(TimeSpan.FromSeconds(seconds));

        /// <summary>
        /// In Cells order, row by row from a1 to c3, so expected arrays list cells that way.
        /// </summary>
        protected string[] Lit() => Grid.Cells.Where(c => c.IsLit).Select(c => c.Name).ToArray();

        /// <summary>
        /// Polls the condition every 5 ms against wall-clock time and fails after the given
        /// seconds. It never advances the manual tick, so only conditions that come true without
        /// ticks can pass.
        /// </summary>
        protected static void WaitUntil(Func<bool> condition, double seconds = 5)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "The condition did not come true in time");
                Thread.Sleep(5);
            }
        }

        public virtual void Dispose()
        {
            // The input session goes first, then the timers and the dispatcher it used; overrides
            // call the base before their own cleanup, as EyeGazeTests does.
            Input?.Dispose();
            Timers.Dispose();
            Dispatcher.Dispose();
        }
    }
}
