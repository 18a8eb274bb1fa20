/*
 * Base class for live cells that show data from an eye gaze camera. Construction, a user settings
 * change and a cell parameter change all run RecreateEyegazeDevice. It disposes the previous
 * camera through CleanUp, creates a new one from the first eye gaze access method in the user
 * settings, and subscribes whichever of the three virtual handler properties a subclass overrides.
 * Subclasses receive frames and status changes through those handlers and refresh through
 * UpdateDisplay. With no state provider the cell is in edit mode: no camera is created, and
 * UpdateEditModeDisplay feeds a fixed sample frame to the handlers instead.
 */
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Services;
using System;
using System.Linq;
using System.Threading;
using SyreVan.EyeGaze;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public abstract class EyeGazeLiveCellViewModelBase : LiveCellContentViewModel
    {
        /// <summary>
        /// Both monitor fields hold the camera's Monitor cast to one interface each, so CleanUp can
        /// unsubscribe from the same objects it subscribed to.
        /// </summary>
        private IAdvancedCustomMonitor _advancedMonitor;
        private ICustomEyeGazeMonitor _customMonitor;

        protected IEyeGazeCamera Camera;
        protected readonly IEyeGazeLiveCellStateProvider _stateProvider;

        /// <summary>
        /// A null state provider marks edit mode, and in that mode the cell never opens a device.
        /// </summary>
        protected bool IsEditMode => _stateProvider == null;
        
        protected virtual void UpdateDisplay() { }

        protected virtual void OnParametersChanged() { }

        /// <summary>
        /// Subclasses override these handler properties to opt in, and null means no subscription.
        /// Each getter must return equal delegates on every call, because CleanUp unsubscribes with
        /// a second call to the getter.
        /// </summary>
        protected virtual EventHandler<FrameEventArgs> FrameHandler => null;

        protected virtual EventHandler<AdvancedFrameEventArgs> AdvancedFrameHandler => null;

        protected virtual EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> DeviceStatusChangedHandler => null;

        protected EyeGazeLiveCellViewModelBase(
            string liveCellType,
            IEyeGazeLiveCellStateProvider stateProvider,
            CellStyleContentViewModel style,
            ICellCommandsContentViewModel commandsContent,
            ICellCaptionAndImageContentViewModel content,
            CellParametersViewModel cellParameters = null)
            : base(liveCellType, null, CellBackgroundShape.None, style, commandsContent, content, cellParameters)
        {
            // Each getter is called twice and the results are compared. A getter that builds a
            // delegate with a new target or method on each call fails here, since its later -=
            // would not remove the handler that was subscribed.
            if (FrameHandler != FrameHandler || AdvancedFrameHandler != AdvancedFrameHandler ||
                DeviceStatusChangedHandler != DeviceStatusChangedHandler)
            {
                throw new NotImplementedException("Implementation error, event handler overrides should always returns the same event handler");
            }

            _stateProvider = stateProvider;

            AddDisposableEventHandler(h => GridApp.User.UserSettingsChanged += h, h => GridApp.User.UserSettingsChanged -= h,
                (s, e) => RecreateEyegazeDevice());

            if (cellParameters != null)
            {
                AddDisposableEventHandler(h => cellParameters.ParameterChanged += h,
                    h => cellParameters.ParameterChanged -= h, (s, e) => OnParametersChangedInternal());
            }

            // Registering CleanUp for disposal makes the last camera created go away with the
            // cell.
            AddDisposeAction(CleanUp);

            // The device is built inside the base constructor, so subclass overrides such as
            // UpdateDisplay run before the subclass constructor body.
            RecreateEyegazeDevice();
        }

        /// <summary>
        /// A cell is never empty in edit mode or when it has no advanced handler. A cell that needs
        /// advanced frames is empty when there is no camera or its monitor is not an
        /// IAdvancedCustomMonitor.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                if (IsEditMode)
                {
                    return false;
                }

                if (AdvancedFrameHandler != null)
                {
                    return !(Camera?.Monitor is IAdvancedCustomMonitor);
                }

                return false;
            }
        }

        /// <summary>
        /// The subclass hook runs first, so the rebuilt device and display see the updated
        /// parameters.
        /// </summary>
        private void OnParametersChangedInternal()
        {
            OnParametersChanged();
            RecreateEyegazeDevice();
        }

        protected virtual void UpdateEditModeDisplay()
        {
            FrameHandler?.Invoke(this, _dummyEditModeFrame);
            AdvancedFrameHandler?.Invoke(this, _dummyEditModeFrame);
        }

        /// <summary>
        /// This is one static sample frame, built once when the type is first used and shared by
        /// all edit-mode cells.
        /// </summary>
        private static readonly AdvancedFrameEventArgs _dummyEditModeFrame =
            new AdvancedFrameEventArgs(DateTime.Now, CancellationToken.None, false, new Common.Point())
            {
                LeftEyeVisibility = new AdvanceMonitorInfoValue(75),
                RightEyeVisibility = new AdvanceMonitorInfoValue(75),
                Distance = new AdvanceMonitorInfoValue(75),
                HeadAngle = new AdvanceMonitorInfoValue(0)
            };

        private void RecreateEyegazeDevice()
        {
            if (IsEditMode)
            {
                UpdateEditModeDisplay();
                return;
            }

            // Releasing the previous camera first keeps at most one camera and one set of
            // subscriptions per cell.
            CleanUp();

            // FirstOrDefault yields null when no eye gaze access method is configured, and that
            // null is passed straight to the factory.
            var eyeTrackerSettings = GridApp.User.Settings.AccessSettings.AccessMethods.OfType<SyreVan.Grids.Storage.Grid3.UserSettings.EyeGazeAccessMethod>()
                .FirstOrDefault();
            var deviceFactory = ServiceContainer.GlobalInstance.GetServiceOrDefault<IEyeGazeDeviceFactory>();

            Camera = deviceFactory.CreateEyeGazeDevice(eyeTrackerSettings);

            if (Camera != null && DeviceStatusChangedHandler != null)
            {
                Camera.ConnectionStatusChanged += DeviceStatusChangedHandler;
            }

            // Each subscription happens only when both the target and the handler exist, matching
            // the checks in CleanUp.
            _customMonitor = Camera?.Monitor as ICustomEyeGazeMonitor;

            if (_customMonitor != null && FrameHandler != null)
            {
                _customMonitor.FrameRefresh += FrameHandler;
            }

            _advancedMonitor = Camera?.Monitor as IAdvancedCustomMonitor;

            if (_advancedMonitor != null && AdvancedFrameHandler != null)
            {
                _advancedMonitor.AdvancedMonitorFrame += AdvancedFrameHandler;
            }

            // IsEmpty depends on the new camera's monitor type, so bindings are told to read it
            // again.
            NotifyOfPropertyChange(nameof(IsEmpty));

            UpdateDisplay();
        }

        /// <summary>
        /// CleanUp unsubscribes before disposing and nulls every field. A later call, such as the
        /// dispose action after a recreate, therefore finds nothing left to undo.
        /// </summary>
        private void CleanUp()
        {
            if (Camera != null && DeviceStatusChangedHandler != null)
            {
                Camera.ConnectionStatusChanged -= DeviceStatusChangedHandler;
            }

            if (_customMonitor != null && FrameHandler != null)
            {
                _customMonitor.FrameRefresh -= FrameHandler;
            }

            if (_advancedMonitor != null && AdvancedFrameHandler != null)
            {
                _advancedMonitor.AdvancedMonitorFrame -= AdvancedFrameHandler;
            }

            _advancedMonitor = null;
            _customMonitor = null;

            Camera?.Dispose();
            Camera = null;
        }
    }
}
