/*
 * A computer-control plug-in that moves, glides, clicks and drags the system mouse pointer,
 * switches between and launches application windows, and mirrors this state into grid indicators.
 * The constructor hooks current-window and device-volume events and resets the click-type
 * indicators. Every pointer move goes through DoMoveMousePointer, which snaps the target onto the
 * nearest screen with EnsureOnScreen; the on-screen pointer overlay is then redrawn through
 * GridViewer.DisplayMousePointer, mostly via RefreshMouseVector. Dwell clicks are stored per
 * access device type in _computerControl.DelayedMouseAction as closures built by GetMouseAction.
 * The held drag button in _draggedButton is shared by the click, cancel, FinishDrag and dispose
 * paths. Held commands such as glide, rotation and speed change each run a
 * ProlongedMouseCommandHelper with a tick callback and a completion callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Annotations;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Views;
using SyreVan.Grids.Grid3.Modules.GridViewer.Views.Dwell;
using SyreVan.Grids.Grid3.Util;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;
using SyreVan.Translation;
using SyreVan.Utils;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    /// <summary>
    /// Extends SendKeysPlugIn with pointer, window and program commands; its workspace content and
    /// saved state come from the two Create overrides below.
    /// </summary>
    public class ComputerControlPlugIn : SendKeysPlugIn
    {
        /// <summary>
        /// Taken from the global service container in the constructor; its volume events drive the
        /// mute indicator.
        /// </summary>
        private readonly IDeviceVolumeMonitor _deviceVolumeMonitor;

        /// <summary>
        /// Button pressed by a drag that has not been released; 0 means no drag. FinishDrag
        /// releases it and resets it to 0, so IsDragging goes false again.
        /// </summary>
        private MouseButton _draggedButton;
        private bool IsDragging => _draggedButton != 0;

        /// <summary>
        /// Speak-as-you-type follows the user's computer control speech setting, and is false when
        /// there is no user.
        /// </summary>
        protected override bool _canSpeakAsYouType => GridApp.User?.Settings.SpeechSettings.SpeakComputerControl ?? false;

        /// <summary>
        /// Set only for the "ComputerControl.Windows" auto content type and null otherwise, in
        /// which case HandleWindowAutoContentUpdates does nothing.
        /// </summary>
        private WindowsAutoContentSource _windowAutoContentSource;
        /// <summary>
        /// Last window seen by HandleCurrentWindowChanged, so that the indicator is updated only
        /// when the window really changes.
        /// </summary>
        private IWindow _currentWindow;

        /// <summary>
        /// Radians; the setter keeps it within (-2π, 2π).
        /// </summary>
        private double _mouseGlideAngle;
        /// <summary>
        /// Pointer glide speed, kept in 5..200 by the setter.
        /// </summary>
        private double _mouseGlideSpeed = 15;
        private Color? _mousePointerColour;
        /// <summary>
        /// Radar rotation period, kept in 2..250 by the setter.
        /// </summary>
        private int _secondsPerRotation = 10;

        public ComputerControlPlugIn(ComputerControlPlugInDefinition definition, GridViewer gridViewer,
            ComputerControlPlugInState plugInState) : base(definition, gridViewer)
        {
            // A null state leaves the field defaults above in place.
            plugInState?.ApplyTo(this);

            // Both the add and remove lambdas are passed along with the handler.
            AddDisposableEventHandler(h => _computerControl.Windows.CurrentWindowChanged += h,
                h => _computerControl.Windows.CurrentWindowChanged -= h, HandleCurrentWindowChanged);

            // With None, SelectMouseClickType sets the cancel-dwell indicator On without nudging
            // any toggle, so the plug-in starts with no click type selected.
            SelectMouseClickType(MouseClickTypes.None, 0, ToggleAction.Off);

            _deviceVolumeMonitor = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDeviceVolumeMonitor>();
            AddDisposableEventHandler<EventHandler<DeviceVolumeChangedEventArgs>>(h => _deviceVolumeMonitor.DeviceVolumeChanged += h,
                                                                                  h => _deviceVolumeMonitor.DeviceVolumeChanged -= h,
                                                                                  OnDeviceVolumeChanged);
        }

        /// <summary>
        /// A grid change cancels any prepared dwell click and any drag, then decides whether the
        /// new grid needs window updates.
        /// </summary>
        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            CancelPreparedMouseCommand();
            HandleWindowAutoContentUpdates(gridChangedEventArgs.GridViewModel);
        }

        private void HandleWindowAutoContentUpdates(GridViewModel destinationGrid)
        {
            if (_windowAutoContentSource is null)
                return;

            // Window update events are registered only while the destination grid has at least one
            // cell of the windows subtype, and are unregistered otherwise.
            if (destinationGrid.Cells.Any(c => c.Content.CellSubType == "ComputerControl.Windows"))
                _windowAutoContentSource.RegisterApplicationWindowUpdateEvent();
            else
                _windowAutoContentSource.UnregisterApplicationWindowUpdateEvent();
        }

        protected override SendKeysWorkspaceContent CreateWorkspaceContent() =>
                new ComputerControlWorkspaceContent(_computerControl, GridViewer);

        protected override IWorkspacePlugInState CreatePlugInState() => new ComputerControlPlugInState();

        protected override AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            // Each call overwrites the field, and any other content type clears it to null, so
            // only the latest windows source is tracked.
            _windowAutoContentSource = autoContentType == "ComputerControl.Windows" ? new WindowsAutoContentSource() : null;
            return _windowAutoContentSource;
        }

        /// <summary>
        /// Builds a key that matches window commands by the handle in their parameters, so
        /// indicator status can be set for one window at a time.
        /// </summary>
        internal static CommandDefinitionIndicatorStateKey<IntPtr> CreateIndicatorStateKey(IntPtr hWnd) => 
                new CommandDefinitionIndicatorStateKey<IntPtr>(WindowAutoContentCommandDefinition.Instance,
                                                               c => WindowAutoContentCommandDefinition.GetWindowHandle(c.Parameters), hWnd, WindowAutoContentCommandDefinition.Instance);

        private void HandleCurrentWindowChanged(object sender, EventArgs e)
        {
            var window = _computerControl.Windows.CurrentWindow;
            // A change is null after a window, or a window not equal to the previous one; null
            // after null and the same window again are both ignored.
            if (((window is null && _currentWindow != null) || (window != null && !window.Equals(_currentWindow))))
            {
                _currentWindow = window;
                // The indicator update is queued onto the UI thread at render priority; with no
                // window the key is built for IntPtr.Zero.
                SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() =>
                     GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(window?.HWnd ?? IntPtr.Zero),
                                                   IndicatorStatus.On), InvokePriority.Render);
            }
        }

        /// <summary>
        /// The overlay is drawn only when display is true, but the system pointer is shown in every
        /// case.
        /// </summary>
        private void UpdateMousePointerDisplay(bool display, Int32Point position)
        {
            if (display)
                GridViewer.DisplayMousePointer(new MousePointerDisplaySettings
                {
                    Centre = position
                });
            _computerControl.MousePointer.ShowMouse();
        }

        public bool MoveMousePointerTo(int x, int y)
        {
            var newPosition = new Int32Point(x, y);
            // DoMoveMousePointer returns false when the target was off every screen and had to be
            // clamped; the overlay is then skipped.
            var movePoint = DoMoveMousePointer(newPosition);

            UpdateMousePointerDisplay(movePoint, newPosition);
            return movePoint;
        }

        internal bool MoveMousePointerRelativeToFocused(int x, int y)
        {
            var currentWindow = GetCurrentWindow();
            if (currentWindow is null)
                return false;
            var pos = currentWindow.Position;
            // Offsets are capped at the window's width and height but not below zero. For example,
            // a window at (100, 50) sized 800x600 with a request of (1000, 20) gives (900, 70).
            var newPosition = new Int32Point(pos.X + Math.Min(x, pos.Width), pos.Y + Math.Min(y, pos.Height));
            var movePoint = DoMoveMousePointer(newPosition);

            UpdateMousePointerDisplay(movePoint, newPosition);

            return movePoint;
        }

        internal bool MoveMousePointerBy(int x, int y)
        {
            var mouseCurrent = _computerControl.MousePointer.Position;
            // Relative move from the current pointer position; off-screen results are clamped by
            // DoMoveMousePointer.
            var newPosition = new Int32Point(mouseCurrent.X + x, mouseCurrent.Y + y);
            var movePoint = DoMoveMousePointer(newPosition);

            UpdateMousePointerDisplay(movePoint, newPosition);

            return movePoint;
        }

        internal void MoveMousePointerToNextScreen()
        {
            var screens = _computerControl.Screens.All.ToList();
            // With fewer than two screens there is no other screen to move to.
            if (screens.Count < 2)
                return;

            var mousePos = _computerControl.MousePointer.Position;
            var currentScreen = screens.FirstOrDefault(s => s.Bounds.Contains(mousePos));

            // Takes the screen after the one holding the pointer, in enumeration order, and wraps
            // to the first. If the pointer is on no screen, SkipWhile consumes every entry and the
            // first screen is used.
            var newScreen = screens.SkipWhile(s => !Equals(s, currentScreen)).Skip(1).FirstOrDefault() ?? screens.First();
            var newPos = newScreen.Bounds.GetCenter();

            var movePoint = DoMoveMousePointer(newPos);

            UpdateMousePointerDisplay(movePoint, newPos);
        }

        internal void AlignMouse(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            // Keeps aligned positions 10 pixels inside the screen edges. Right and Bottom are
            // exclusive, so for a screen from 0 with width 1920, Right alignment gives x = 1920 -
            // 1 - 10 = 1909.
            const int boundsBuffer = 10;

            if (horizontalAlignment == HorizontalAlignment.None &&
                verticalAlignment == VerticalAlignment.None)
                return;

            var screens = _computerControl.Screens.All.ToList();
            var currentPos = _computerControl.MousePointer.Position;
            // If the pointer is outside every screen, the first screen is used.
            var currentScreen = screens.FirstOrDefault(s => s.Bounds.Contains(currentPos)) ?? screens.First();

            var pos = currentPos;

            // An axis set to None keeps the pointer's current coordinate on that axis.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    pos.X = currentScreen.Bounds.Left + boundsBuffer;
                    break;
                case HorizontalAlignment.Center:
                    pos.X = currentScreen.Bounds.GetCenter().X;
                    break;
                case HorizontalAlignment.Right:
                    pos.X = currentScreen.Bounds.Right - 1 - boundsBuffer;
                    break;
            }

            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    pos.Y = currentScreen.Bounds.Top + boundsBuffer;
                    break;
                case VerticalAlignment.Centre:
                    pos.Y = currentScreen.Bounds.GetCenter().Y;
                    break;
                case VerticalAlignment.Bottom:
                    pos.Y = currentScreen.Bounds.Bottom - 1 - boundsBuffer;
                    break;
            }

            // The overlay is drawn only when the aligned point was already on a screen.
            if (DoMoveMousePointer(pos))
            {
                GridViewer.DisplayMousePointer(new MousePointerDisplaySettings
                {
                    Centre = pos
                });
            }
        }

        private bool DoMoveMousePointer(Int32Point newPosition)
        {
            // Short-circuit: the pointer is already at the target, so it counts as on-screen and
            // no clamping or setting happens.
            if (_computerControl.MousePointer.Position.Equals(newPosition))
                return true;

            // EnsureOnScreen may rewrite newPosition to the nearest on-screen point before it is
            // applied; its result reports whether no rewrite was needed.
            var movedPoint = EnsureOnScreen(ref newPosition);
            _computerControl.MousePointer.Position = newPosition;
            return movedPoint;
        }

        /// <summary>
        /// Clamps the point into each screen's bounds, with Right and Bottom exclusive, and keeps
        /// the clamp with the smallest squared distance, stopping early at a screen that contains
        /// the point. With screens 0..1919 and 1920..3839 of height 1080, (2000, 1200) becomes
        /// (2000, 1079) at distance² 14641 and returns false. With no screens the position is
        /// unchanged and the result is false.
        /// </summary>
        private bool EnsureOnScreen(ref Int32Point position)
        {
            var minDistSqrd = Double.MaxValue;
            var minPoint = position;
            foreach (var screen in _computerControl.Screens.All)
            {
                var current = new Int32Point(Math.Min(screen.Bounds.Right - 1, Math.Max(screen.Bounds.Left, position.X)),
                                             Math.Min(screen.Bounds.Bottom - 1, Math.Max(screen.Bounds.Top, position.Y)));
                var distSqrd = MathEx.DistanceSqrd(current.X, position.X, current.Y, position.Y);

                if (distSqrd < minDistSqrd)
                {
                    minDistSqrd = distSqrd;
                    minPoint = current;
                }

                if (minDistSqrd == 0)
                    break;
            }

            position = minPoint;
            return minDistSqrd == 0;
        }

        public double MouseGlideAngle
        {
            get => _mouseGlideAngle;
            set
            {
                // C# % keeps the sign, so negative angles stay negative. For example, 7 becomes
                // about 0.717 and -7 becomes about -0.717.
                _mouseGlideAngle = value % (2 * Math.PI);
                RefreshMouseVector(true, animateAngleVector: true);
            }
        }

        public double MouseGlideSpeed
        {
            get => _mouseGlideSpeed;
            set
            {
                // Clamped, so 250 becomes 200 and 1 becomes 5.
                _mouseGlideSpeed = Math.Max(5, Math.Min(200, value));
                RefreshMouseVector(true, true);
            }
        }

        public int SecondsPerRotation
        {
            get => _secondsPerRotation;
            set
            {
                _secondsPerRotation = Math.Max(2, Math.Min(250, value));
                // The seconds are clamped, but the pulse speed override is computed from the
                // unclamped value.
                RefreshMouseVector(true, true, false, false,false,null,PulseSpeedOverrideFunction(value));
            }
        }

        private static double PulseSpeedOverrideFunction(int value)
        {
            // A linear map from seconds to pulse speed: 250 gives (0 + 1) × 1.8 = 1.8, and 2 gives
            // (248 × 0.39919… + 1) × 1.8 = 100 × 1.8 = 180, so shorter rotations pulse faster.
            var result = (250.0 - value) * 0.39919354838709675 + 1;
            return result * 1.8;
        }

        public Color? MousePointerColour
        {
            get => _mousePointerColour;
            set
            {
                _mousePointerColour = value;
                RefreshMouseVector(true);
            }
        }

        /// <summary>
        /// Redraws the overlay at the pointer's current position with the current glide settings.
        /// Every flag defaults to false, so a bare call clears the angle vector, pulse and
        /// crosshair. The pulse speed falls back to the glide speed when no override is given.
        /// </summary>
        private void RefreshMouseVector(bool showAngleVector = false, bool showPulse = false, bool showCrosshair = false, bool animateAngleVector = false, bool animateCrosshair = false, RotationAnimationInfo newanimationInfo = null, double? pulseAnimationSpeedOverride = null)
        {
            var centre = _computerControl.MousePointer.Position;
            GridViewer.DisplayMousePointer( new MousePointerDisplaySettings
                {
                    AnimateCrosshair = animateCrosshair,
                    AnimateAngleVector = animateAngleVector,
                    Centre = centre,
                    ShowPulse = showPulse,
                    ShowCrosshair = showCrosshair,
                    ShowAngleVector = showAngleVector,
                    GlideAngle = MouseGlideAngle,
                    GlideSpeed = MouseGlideSpeed,
                    RadarSecondsPerRotation = SecondsPerRotation,
                    PulseAnimationSpeed = pulseAnimationSpeedOverride ?? MouseGlideSpeed,
                    MousePointerColour = _mousePointerColour,
                    StartRotationAnimationInfo = newanimationInfo
                });
        }

        /// <summary>Ends the rotation in progress (set while a rotation runs).</summary>
        internal Action RotationFinished { get; set; }

        /// <summary>
        /// Draws the angle vector with the given rotation animation, then pins the pointer to its
        /// starting point every 0.05 s for as long as the helper runs. Each tick reports Success as
        /// !finished. The completion callback copies the viewer's glide angle back, clears the
        /// overlay and assigns RotationFinished.
        /// </summary>
        internal void StartRotationWithDirection(CancellationToken cancellationToken, Color mousePointerColour, RotationAnimationInfo rotationAnimationInfo)
        {
            // Captured both by the tick lambda and by the RotationFinished action, which sets it.
            var finished = false;

            var origin = _computerControl.MousePointer.Position;

            _mousePointerColour = mousePointerColour;
            RefreshMouseVector(true, newanimationInfo: rotationAnimationInfo);

            new ProlongedMouseCommandHelper(elapsed =>
            {
                // Holds the pointer at its starting point so it does not move during the rotation.
                DoMoveMousePointer(origin);
                return new MouseCommandEvent
                {
                    Success = !finished,
                    MousePointMoved = origin
                };
            }, cancellationToken, TimeSpan.FromSeconds(0.05), () =>
            {
                SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                {
                    // The angle is read from the viewer on the UI thread; assigning it through the
                    // property normalises it and redraws the overlay.
                    MouseGlideAngle = GridViewer.CurrentMouseGlideAngle;
                }, true, InvokePriority.Loaded);
                RefreshMouseVector();
                RotationFinished = () => finished = true;
            });
        }

        /// <summary>
        /// Maps a percentage onto the glide speed range 5..200: 0 gives 5, 50 gives 102.5 and 100
        /// gives 200.
        /// </summary>
        private static double GlideSpeedFromPercent(int percent) =>
            5 + (percent / 100d) * (200 - 5);

        internal void SetRotationSpeed(SetValueOptions option, CommandExecutionContext context, int specificValue = 0)
        {
            // Up and Disable are swapped because the value is seconds per rotation: Up must lower
            // the seconds to make the rotation faster, and ChangeMouseGlideOrRotationSpeed treats
            // only Up as increasing.
            option = option switch
            {
                SetValueOptions.Up => SetValueOptions.Disable,
                SetValueOptions.Disable => SetValueOptions.Up,
                _ => option
            };

            var seconds = SecondsPerRotation; //capture seconds per rotation from now, so that it doesn't jump if scanning switches mid-way through

            const int minSeconds = 2;
            const int maxSeconds = 250;

            // The speed ratio is (250 - 2) / 8 = 31 seconds of change per second held. Both
            // setters assign seconds directly, and 2..250 are passed as the limits for a set
            // value.
            SetMouseGlideOrRotationSpeed(option, context, seconds, minSeconds, maxSeconds, (maxSeconds - minSeconds) / 8d,
                v => SecondsPerRotation = v, v => SecondsPerRotation = v, minSeconds, maxSeconds, specificValue);
        }

        internal void SetMouseGlideSpeed(SetValueOptions option, CommandExecutionContext context, int specificValue = 0)
        {
            const int minSpeed = 5;
            const int maxSpeed = 200;
            // The ratio is (200 - 5) / 5 = 39 speed units per second held. A set value is read as
            // a percentage through GlideSpeedFromPercent, while a held change assigns the raw
            // speed. No pulse override is passed, so the pulse follows the glide speed.
            SetMouseGlideOrRotationSpeed(option, context, MouseGlideSpeed, minSpeed, maxSpeed, (maxSpeed - minSpeed) / 5d,
                v => MouseGlideSpeed = GlideSpeedFromPercent(v), v => MouseGlideSpeed = v, specificValue: specificValue);
        }

        internal void SetMouseGlideOrRotationSpeed(SetValueOptions option, CommandExecutionContext context,
            double startSpeed, int minSpeedValue, int maxSpeedValue, double speedRatio,
            Action<int> setValue, Action<int> updateValue, int? setValueMinOverride = null, int? setValueMaxOverride = null, int specificValue = 0, Func<double, double> pulseSpeedOverrideFunction = null)
        {
            // Disable shares the held-change path with Up but changes the value downward; any
            // option other than these and SetValue throws.
            switch (option)
            {
                case SetValueOptions.Disable:
                case SetValueOptions.Up:
                    ChangeMouseGlideOrRotationSpeed(option == SetValueOptions.Up,
                                                    context.AccessMethod?.ComputerControlPointerColour,
                                                    context.CancellationToken,
                                                    startSpeed,
                                                    minSpeedValue,
                                                    maxSpeedValue,
                                                    speedRatio,
                                                    updateValue,
                                                    pulseSpeedOverrideFunction);
                    break;
                case SetValueOptions.SetValue:
                    // Hands the specific value, the setter and the optional min/max overrides to
                    // the shared toggle utility, with the mouse speed command as the indicator
                    // source.
                    ToggleCommandUtility.SetValueOption(option, specificValue, null,
                        setValue, MouseSpeedCommandDefinition.Instance, GridViewer, 10, setValueMinOverride, setValueMaxOverride);
                    break;
                default:
                    throw new NotImplementedException("SetMouseGlideOrRotationSpeed called with unimplemented SetValueOption - " +
                                                      Enum.GetName(typeof(SetValueOptions), option));
            }
        }

        /// <summary>
        /// Every 0.02 s the new value is startSpeed ± elapsed seconds × speedRatio, truncated to
        /// int and pushed through updateValue, while the pointer stays pinned. Success turns false
        /// once the value leaves min..max. For example, glide speed 15 held faster for 2 s gives 15
        /// + 78 = 93; a rotation of 10 s made faster for 0.2 s gives 10 - 6.2 = 3.8, which becomes
        /// 3.
        /// </summary>
        internal void ChangeMouseGlideOrRotationSpeed(bool faster, Color? mousePointerColour, CancellationToken cancellationToken, double startSpeed, int minSpeedValue, int maxSpeedValue, double speedRatio,
            Action<int> updateValue, Func<double, double> pulseSpeedOverrideFunction = null)
        {
            var origin = _computerControl.MousePointer.Position;

            _mousePointerColour = mousePointerColour;
            // Kept outside the tick so the completion callback can compute the pulse override from
            // the last value reached.
            double newSpeed = startSpeed;

            new ProlongedMouseCommandHelper(elapsed =>
            {
                var changeInSpeed = elapsed.TotalSeconds * speedRatio;
                if (!faster)
                    changeInSpeed *= -1;
                newSpeed = startSpeed + changeInSpeed;

                DoMoveMousePointer(origin);

                updateValue((int)newSpeed);

                return new MouseCommandEvent
                {
                    Success = newSpeed >= minSpeedValue && newSpeed <= maxSpeedValue,
                    MousePointMoved = origin
                };
            }, cancellationToken, TimeSpan.FromSeconds(0.02), () =>
            {
                // Completion clears the overlay; a null override function leaves the pulse at the
                // glide speed.
                RefreshMouseVector(false, false, false, false, false, null, pulseSpeedOverrideFunction?.Invoke(newSpeed));
            });
        }

        internal void GlideMouse(CancellationToken cancellationToken, Color mousePointerColour)
        {
            _mousePointerColour = mousePointerColour;

            // IEEERemainder is exactly zero only for exact multiples of π/2 (0, π/2, π and so on),
            // so straight horizontal or vertical glides show the crosshair and any other angle
            // shows the angle vector. The default angle 0 shows the crosshair.
            var isCrosshairShown = (Math.IEEERemainder(_mouseGlideAngle, Math.PI / 2.0) == 0);
            RefreshMouseVector(!isCrosshairShown, showCrosshair: isCrosshairShown, animateCrosshair: true);

            new ProlongedMouseCommandHelper(
                elapsed =>
                {
                    // The viewer's crosshair point is read on the UI thread and rounded to whole
                    // pixels.
                    Point newPosition = new Point();
                    SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                    {
                        newPosition = GridViewer.CrosshairPoint;
                    }, true, InvokePriority.Loaded);
                    var newPoint = new Int32Point((int)Math.Round(newPosition.X, 0), (int)Math.Round(newPosition.Y));
                    // Success is false when the crosshair point lies off every screen and the
                    // pointer was clamped to an edge.
                    var isPointMove = DoMoveMousePointer(newPoint);
                    return new MouseCommandEvent
                    {
                        Success = isPointMove,
                        MousePointMoved = newPoint
                    };

                }, cancellationToken, TimeSpan.FromSeconds(0.02),
                () => RefreshMouseVector());
        }

        /// <summary>
        /// None always sets the cancel indicator On and returns true. Any other type nudges its own
        /// indicator according to action; if that leaves it Off, the recursive None call turns the
        /// cancel indicator back On and the result is false. The recursion stops because the None
        /// branch never produces Off.
        /// </summary>
        private bool SelectMouseClickType(MouseClickTypes clickType, MouseButton button, ToggleAction action)
        {
            var indicatorId = GetMouseClickTypeIndicatorStateKey(clickType, button);

            var newState = IndicatorStatus.On;
            if (clickType != MouseClickTypes.None)
            {
                ToggleCommandUtility.NudgeToggle(GridViewer.GetIndicatorStatus(indicatorId),
                    v => newState = v, action);
            }

            GridViewer.SetIndicatorStatus(indicatorId, newState);

            if (newState == IndicatorStatus.Off)
            {
                SelectMouseClickType(MouseClickTypes.None, 0, ToggleAction.Off);
                return false;
            }

            return true;
        }

        internal void MouseClick(MouseClickTypes clickType, MouseButton button, CommandExecutionContext context)
        {
            // Null when the context has no access method.
            _mousePointerColour = context.AccessMethod?.ComputerControlPointerColour;

            _computerControl.MousePointer.ShowMouse();
            var point = _computerControl.MousePointer.Position;
            var window = _computerControl.Windows.WindowAtPoint(point.X, point.Y);

            // Clicks over the grid's own window are ignored entirely.
            if (window?.IsGridWindow == true)
                return;

            // A Drag click lights the drag indicator when starting and turns it off when a drag is
            // already held, since the action then releases the button. Any other click type ends
            // the drag first as cancelled, which also clears the drag overlay.
            if (clickType == MouseClickTypes.Drag)
                GridViewer.SetIndicatorStatus(GetDragIndicatorStateKey(), IsDragging ? IndicatorStatus.Off : IndicatorStatus.On);
            else if (IsDragging)
                FinishDrag(true);

            var mouseAction = GetMouseAction(clickType, button, context.AccessMethod?.DeviceType, false);
            // Runs at once: not cancelled and with no completion callback. delayedAction is false,
            // so the pointer jumps instead of animating.
            mouseAction(point, false, null);

            RefreshMouseVector(false);
        }

        internal void PrepareMouseClick(MouseClickTypes clickType, MouseButton button, CommandExecutionContext context, ToggleAction action)
        {
            // Preparing any click ends a held drag first.
            if (IsDragging)
                FinishDrag(true);

            var accessMethods = GridApp.User?.Settings.AccessSettings.AccessMethods;
            var accessMethod = context.AccessMethod;
            // Without a context access method, the fallback is the enabled eye-gaze method, then
            // the enabled pointer method, then the first enabled method. More than one enabled
            // method of either of the first two types makes SingleOrDefault throw.
            if (accessMethod is null && accessMethods != null)
            {
                var eyeGazeAccessMethod = accessMethods.OfType<EyeGazeAccessMethod>().SingleOrDefault(a => a.IsEnabled);
                var pointerAccessMethod = accessMethods.OfType<PointerAccessMethod>().SingleOrDefault(a => a.IsEnabled);
                accessMethod = (UserAccessMethod)eyeGazeAccessMethod
                                    ?? pointerAccessMethod
                               ?? accessMethods.FirstOrDefault(a => a.IsEnabled);
            }

            // With no access method nothing happens, not even an overlay refresh.
            if (accessMethod is null)
                return;
            var deviceType = accessMethod.DeviceType;
            var deviceTypeText = EnumTranslator.GetTranslation(deviceType);
            var commandName = context.Command.CommandDefinition.DisplayName;
            var screenAccessMethod = accessMethod as ScreenAccessMethodBase;

            // Pointer devices never get a prepared Move.
            if (deviceType == AccessDeviceType.Pointer && clickType == MouseClickTypes.Move)
                return;

            // Only pointer and computer control switch devices may prepare clicks; any other
            // device type gets a notification instead.
            if (deviceType != AccessDeviceType.Pointer && deviceType != AccessDeviceType.ComputerControlSwitch)
            {
                Notification.Enqueue(string.Format(
                    StringTranslator.T("You cannot use {0} with {1}.",
                        "Computer Control"), commandName, deviceTypeText),
                    new LibrarySymbol("[GRID3X]information.wmf"),
                    CommandCategories.ComputerControl.DefaultColour, GridViewer.GridSet.Locale.Settings);
            }
            else if (screenAccessMethod != null)
            {
                _mousePointerColour = screenAccessMethod.ComputerControlPointerColour;
                if (screenAccessMethod.ComputerControlAccess != ComputerControlAccess.Off)
                {
                    var otherCommandPending = false;
                    // True when some other device type already has a delayed action waiting.
                    var otherScanningType = _computerControl.DelayedMouseAction.Keys.Any(x => x != deviceType && _computerControl.DelayedMouseAction[x] != null);
                    if (otherScanningType)
                    {
                        // When another device was waiting, all pending actions are cleared and the
                        // indicators reset. The new action is then stored only if its own
                        // indicator was Off beforehand, so choosing an already-lit click type acts
                        // as a cancel.
                        var indicatorId = GetMouseClickTypeIndicatorStateKey(clickType, button);
                        otherCommandPending = GridViewer.GetIndicatorStatus(indicatorId) != IndicatorStatus.Off;
                        SelectMouseClickType(MouseClickTypes.None, 0, ToggleAction.Off);
                        _computerControl.ClearDelayedActions();
                    }

                    if (!otherCommandPending)
                    {
                        // Stores the delayed closure for this device when the toggle ends
                        // selected, and clears it to null when the toggle ends Off.
                        _computerControl.DelayedMouseAction[deviceType] = SelectMouseClickType(clickType, button, action)
                            ? GetMouseAction(clickType, button, deviceType, true)
                            : null;
                    }
                }
                else
                {
                    Notification.Enqueue(string.Format(
                        StringTranslator.T("You cannot use {0} with {1} because it is not configured for Computer Control.",
                            "Computer Control"), commandName, deviceTypeText),
                        new LibrarySymbol("[GRID3X]information.wmf"),
                        CommandCategories.ComputerControl.DefaultColour, GridViewer.GridSet.Locale.Settings);
                }
            }

            // Every path past the access method checks, including the notification paths, ends by
            // clearing the overlay.
            RefreshMouseVector(false);
        }

        /// <summary>
        /// Ends any drag as cancelled, drops every device's delayed action and resets the
        /// click-type indicators.
        /// </summary>
        internal void CancelPreparedMouseCommand()
        {
            if (IsDragging)
                FinishDrag(true);
            _computerControl.ClearDelayedActions();
            SelectMouseClickType(MouseClickTypes.None, 0, ToggleAction.Off);
        }

        /// <summary>
        /// The returned delegate takes the target point, a cancelled flag and a completion
        /// callback. Because it is async, callers regain control at the first await, and the click
        /// then runs after the animation. If not cancelled, it moves the pointer, performs the
        /// click and draws the click overlay, which later calls onCompleted.
        /// </summary>
        private Action<Int32Point, bool, Action> GetMouseAction(MouseClickTypes clickType, MouseButton button, AccessDeviceType? deviceType, bool delayedAction)
        {
            return async (point, cancelled, onCompleted) =>
            {
                if (!cancelled)
                {
                    if (_computerControl.MousePointer.Position != point)
                    {
                        // A null device type is also not Pointer, so delayed actions without a
                        // device animate over 400 ms instead of jumping.
                        if (deviceType != AccessDeviceType.Pointer && delayedAction)
                            await AnimateMouse(_computerControl, point, TimeSpan.FromMilliseconds(400));
                        else
                            _computerControl.MousePointer.Position = point;
                    }

                    try
                    {
                        switch (clickType)
                        {
                            case MouseClickTypes.Single:
                                _computerControl.MousePointer.SingleClick(button);
                                // Every click type falls through to Move, so every click ends by
                                // drawing the click overlay at the point.
                                goto case MouseClickTypes.Move;
                            case MouseClickTypes.Double:
                                _computerControl.MousePointer.DoubleClick(button);
                                goto case MouseClickTypes.Move;
                            case MouseClickTypes.Drag:
                                // A second drag action releases the held button, not as cancelled
                                // so the overlay is kept, instead of pressing it again.
                                if (IsDragging)
                                {
                                    FinishDrag(false);
                                    goto case MouseClickTypes.Move;
                                }

                                _computerControl.MousePointer.ButtonDown(button);
                                // Recorded after the button goes down; IsDragging is true from
                                // here until FinishDrag.
                                _draggedButton = button;
                                goto case MouseClickTypes.Move;
                            case MouseClickTypes.Move:
                                GridViewer.DisplayMousePointer( new MousePointerDisplaySettings
                                    {
                                        Click = point,
                                        ClickType = clickType,
                                        MousePointerColour = _mousePointerColour,
                                        ClickAnimationFinishedCallback = onCompleted
                                    });
                                break;
                            default:
                                // An unknown click type throws inside the try, so it is logged
                                // like any failed mouse input.
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.ErrorFormat("Failed to send mouse input: {0}", e);
                    }
                }

                // if delayed action and active status
                if (delayedAction && GridViewer.GetIndicatorStatus(GetMouseClickTypeIndicatorStateKey(clickType, button)) == IndicatorStatus.Active && !IsDragging)
                {
                    // reset the status back on off
                    GridViewer.SetIndicatorStatus(GetMouseClickTypeIndicatorStateKey(MouseClickTypes.None, 0), IndicatorStatus.On);
                    // Clearing the stored action stops it firing again for that device; with no
                    // device type nothing is cleared.
                    if (deviceType.HasValue)
                    {
                        _computerControl.DelayedMouseAction[deviceType.Value] = null;
                    }
                }

                // A cancelled action draws no animation that would call onCompleted, so it is
                // called here directly.
                if (cancelled)
                    onCompleted?.Invoke();
            };
        }

        /// <summary>
        /// Turns the drag indicator off, releases the held button and resets it to 0. When
        /// cancelled, it also draws a Drag overlay with a dummy point to remove the pending drag
        /// mark.
        /// </summary>
        private void FinishDrag(bool cancelled)
        {
            GridViewer.SetIndicatorStatus(GetDragIndicatorStateKey(), IndicatorStatus.Off);
            _computerControl.MousePointer.ButtonUp(_draggedButton);
            _draggedButton = 0;

            if (cancelled)
                GridViewer.DisplayMousePointer(new MousePointerDisplaySettings
                {
                    Click = new Int32Point(0, -100), // ignored, but better remove the last cancelled drag indicator
                    ClickType = MouseClickTypes.Drag
                });
        }

        /// <summary>
        /// Moves the pointer along a straight line over the given time, stepping about every 5 ms,
        /// then sets the exact target. The square root eases the motion: after 25 % of the time the
        /// pointer has covered 50 % of the distance, and after 64 % it has covered 80 %.
        /// </summary>
        private async Task AnimateMouse(IComputerControlImplementation control, Int32Point point, TimeSpan time)
        {
            var timePercent = 0.0;
            var timeStamp = DateTime.Now;
            var start = control.MousePointer.Position;
            var xDiff = point.X - start.X;
            var yDiff = point.Y - start.Y;

            control.MousePointer.ShowMouse();

            while (timePercent < 1)
            {
                // The fraction comes from the previous pass, so the first step stays at the start
                // position.
                var travelled = Math.Pow(timePercent, 0.5);
                control.MousePointer.Position = new Int32Point((int)(start.X + travelled * xDiff), (int)(start.Y + travelled * yDiff));
                timePercent = (DateTime.Now - timeStamp).TotalMilliseconds / time.TotalMilliseconds;

                await Task.Delay(5);
            }

            control.MousePointer.Position = point;
        }

        /// <summary>
        /// The command indicator shows Executing while the wheel runs, and the finally block turns
        /// it Off even if execution throws.
        /// </summary>
        internal void MoveMouseWheel(int amount, CommandExecutionContext context)
        {
            var indicatorstate = new CommandIndicatorStateKey(context.Command);
            context.GridViewer?.SetIndicatorStatus(indicatorstate, IndicatorStatus.Executing);
            try
            {
                var mousePointer = _computerControl.MousePointer;

                IndicatorCommandHelper.ExecuteRepeatCommand(context, MouseWheelCommandType.HoldStart,
                                                            MouseWheelCommandType.HoldEnd, () =>
                                                            {
                                                                // A single non-interactive wheel step.
                                                                mousePointer.MoveWheel(amount, interactive: false);
                                                                return true;
                                                            }, t =>
                                                            {
                                                                // Repeats interactive wheel steps every 100 ms until
                                                                // t has elapsed or cancellation is requested,
                                                                // blocking the calling thread between steps.
                                                                DateTime now = DateTime.Now + t;
                                                                while (now > DateTime.Now &&
                                                                       !context.CancellationToken
                                                                               .IsCancellationRequested)
                                                                {
                                                                    mousePointer.MoveWheel(amount, interactive: true);
                                                                    Task.Delay(100).Wait();
                                                                }

                                                                return true;
                                                            });
            }
            finally
            {
                context.GridViewer?.SetIndicatorStatus(indicatorstate, IndicatorStatus.Off);
            }
        }

        private CommandDefinitionIndicatorStateKey GetDragIndicatorStateKey() => new CommandDefinitionIndicatorStateKey(MouseDragClickCommandDefinition.Instance);

        private IndicatorStateKey GetMouseClickTypeIndicatorStateKey(MouseClickTypes clickType, MouseButton button) => clickType switch
        {
            MouseClickTypes.Single => new CommandDefinitionIndicatorStateKey<MouseButton>(
                MouseClickOnDwellCommandDefinition.Instance,
                c => MouseClickCommandDefinitionBase.GetButton(c.Parameters), button),
            MouseClickTypes.Double => new CommandDefinitionIndicatorStateKey<MouseButton>(
                MouseDoubleClickOnDwellCommandDefinition.Instance,
                c => MouseClickCommandDefinitionBase.GetButton(c.Parameters), button),
            MouseClickTypes.Drag => new CommandDefinitionIndicatorStateKey<MouseButton>(
                MouseDragPointerOnDwellCommandDefinition.Instance,
                c => MouseClickCommandDefinitionBase.GetButton(c.Parameters), button),
            MouseClickTypes.Move => new CommandDefinitionIndicatorStateKey(MouseMoveOnDwellCommandDefinition.Instance),
            MouseClickTypes.None => new CommandDefinitionIndicatorStateKey(CancelMouseDwellCommandDefinition.Instance),
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Case-insensitive substring match against every window title, skipping windows with null
        /// titles; the first match is activated without minimising other windows.
        /// </summary>
        internal bool FindWindow(string windowTitle)
        {
            var windowTitleLower = windowTitle.ToLowerInvariant();
            var window = _computerControl.Windows.All.FirstOrDefault(w => w.Title?.ToLowerInvariant().Contains(windowTitleLower) == true);
            if (window != null)
            {
                ActivateWindow(window, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches only application windows, by exact handle.
        /// </summary>
        internal bool FindWindow(IntPtr hWnd)
        {
            var window = _computerControl.Windows.ApplicationWindows.FirstOrDefault(w => Equals(w.HWnd, hWnd));
            if (window != null)
            {
                ActivateWindow(window, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// When switching is allowed, an existing window is reused: File looks up the executable's
        /// window, and Uwp matches the launcher string exactly. Other program types always launch a
        /// new one. The result is whether the shell call returned a non-null value.
        /// </summary>
        public static bool RunProgram(string fileName, string arguments, bool allowSwitchTo, RunProgramType runProgramType = RunProgramType.File)
        {
            var control = GetComputerControl();

            if (allowSwitchTo)
            {
                IWindow window = null;
                if (runProgramType == RunProgramType.File)
                    window = control.Windows.FindExeWindow(fileName);
                else if (runProgramType == RunProgramType.Uwp)
                    window = control.Windows.ApplicationWindows.FirstOrDefault(w => w.LauncherString == fileName);

                if (window != null)
                {
                    ActivateWindow(window, false);
                    return true;
                }
            }

            return control.Shell(fileName, arguments, runProgramType: runProgramType) != null;
        }

        private IWindow GetCurrentWindow() => _computerControl.Windows.CurrentWindow;

        /// <summary>
        /// Does nothing when there is no current window.
        /// </summary>
        internal void ActOnCurrentWindow(Action<IWindow> action)
        {
            var window = GetCurrentWindow();
            if (window != null)
                action(window);
        }

        internal void SetFocusToFirstOpenWindow()
        {
            // The first non-minimised application window; with none, ActivateWindow receives null
            // and returns.
            ActivateWindow(_computerControl.Windows.ApplicationWindows.Where(w => w.WindowState != WindowState.Minimized).FirstOrDefault(), false);
        }

        internal void SetFocusToNextWindow(bool previous, bool minimiseOtherWindows)
        {
            // Ordering by title and then by handle gives a stable cycle, and previous reverses it.
            // If the current window is not in the list, SkipWhile consumes every entry and the
            // cycle wraps to the first. For example, with A, B, C and current C, next is null, so
            // A is chosen.
            var windows = _computerControl.Windows.ApplicationWindows.OrderBy(w => w.Title).ThenBy(w => w.HWnd.ToInt64()).ToList();

            if (previous)
                windows = windows.AsEnumerable().Reverse().ToList();

            var currentWindow = _computerControl.Windows.CurrentWindow;
            var nextWindow = windows.SkipWhile(w => !w.Equals(currentWindow)).Skip(1).FirstOrDefault() ??
                             windows.FirstOrDefault();

            if (nextWindow != null)
                ActivateWindow(nextWindow, minimiseOtherWindows);
        }

        /// <summary>
        /// Static, so one flag is shared by every instance; the token registration sets it.
        /// </summary>
        private static bool _flipThroughWindowsCancelled;

        internal void FlipThroughWindows(bool minimiseOtherWindows, TimeSpan interval, CancellationToken cancellationToken)
        {
            var windows = _computerControl.Windows.ApplicationWindows.ToList();
            if (!windows.Any())
                return;

            _flipThroughWindowsCancelled = false;
            // If the token is already cancelled, Register runs the callback at once and the loop
            // below never starts.
            cancellationToken.Register(() => _flipThroughWindowsCancelled = true);

            var currentWindow = _computerControl.Windows.CurrentWindow;
            // The current window is moved to the end so flipping starts with another window and
            // finishes back on the current one.
            if (currentWindow != null && windows.Contains(currentWindow))
            {
                windows.Remove(currentWindow);
                windows.Add(currentWindow);
            }

            // Each window is activated once, with a blocking wait between them; the method returns
            // right after the last window without waiting. Cancellation is checked only after each
            // wait.
            while (!_flipThroughWindowsCancelled)
            {
                var window = windows[0];
                windows.Remove(window);
                ActivateWindow(window, minimiseOtherWindows);
                if (!windows.Any())
                    return;
                Task.Delay(interval).Wait();
            }
        }

        /// <summary>
        /// Minimises every other application window (compared with Equals) when asked, restores the
        /// target if it is minimised, and then focuses it.
        /// </summary>
        private static void ActivateWindow(IWindow window, bool minimiseOtherWindows)
        {
            if (window is null)
                return;

            if (minimiseOtherWindows)
            {
                // GetComputerControl is used because this method is static and cannot reach the
                // instance field.
                foreach (var x in GetComputerControl().Windows.ApplicationWindows.Where(w => !w.Equals(window)))
                    x.Minimise();
            }

            if (window.WindowState == WindowState.Minimized)
                window.Restore();
            window.SetFocus();
        }

        internal void ShowDesktop()
        {
            foreach (var window in _computerControl.Windows.ApplicationWindows)
            {
                window.Minimise();
            }

            // After every application window is minimised, the single desktop window gets focus;
            // if there is none, focus is left unchanged.
            var desktop = _computerControl.Windows.All.SingleOrDefault(w => w.IsDesktop);
            desktop?.SetFocus();
        }

        internal IWindow GridWindow => _computerControl.Windows.GridWindow;

        internal void ChangeCellSize(bool increase)
        {
            // Steps the grid set's computer control cell size up or down through the helper and
            // stores the result.
            GridViewer.GridSet.AppearanceSettings.CurrentComputerControlCellSize =
                increase 
                    ? ComputerControlCellSizeHelper.Increase(GridViewer.GridSet.AppearanceSettings.CurrentComputerControlCellSize)
                    : ComputerControlCellSizeHelper.Decrease(GridViewer.GridSet.AppearanceSettings.CurrentComputerControlCellSize);
        }

        internal void SetGridWindowAlignment(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            // Does nothing when the viewer has no grid.
            GridViewer.Grid?.SetCurrentAlignment(horizontalAlignment, verticalAlignment);
        }

        private void OnDeviceVolumeChanged(object sender, DeviceVolumeChangedEventArgs e)
        {
            // Any mute value other than true sets the mute indicator Off.
            GridViewer.SetIndicatorStatus(MuteDeviceVolumeCommandDefinition.Instance, _deviceVolumeMonitor.IsMuted == true ? IndicatorStatus.On : IndicatorStatus.Off);
        }

        /// <summary>
        /// A held drag button is released, not as cancelled so no overlay is drawn, and pending
        /// delayed actions are dropped before base disposal.
        /// </summary>
        protected override void OnDispose()
        {
            if (IsDragging)
                FinishDrag(false);

            _computerControl.ClearDelayedActions();

            base.OnDispose();
        }
    }
}
