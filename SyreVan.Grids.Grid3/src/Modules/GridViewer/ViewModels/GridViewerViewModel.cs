using System;
using System.Threading;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    /// <summary>The Grid Viewer that the program's window shows over the current grid set, with its menu.</summary>
    public class GridViewerViewModel : GridViewerViewModelBase
    {
        private DesktopTargetViewModel _desktopTarget;
        private DesktopDwellViewModel _desktopDwell;

        public GridViewerViewModel(GridWindowViewModelBase parent, GridSetViewModel gridSetViewModel, Func<GridViewer, IPlugInManager> createPlugInManager)
            : base(parent, gridSetViewModel, createPlugInManager)
        {
        }

        /// <summary>
        /// Takes the viewer's input from the computer's input devices (the program's <see cref="IInputDeviceFactory"/>), as its view
        /// asks when it is shown and the access settings ask when they change, and starts the power-saving timers over the computer's
        /// settings. Without input devices (a viewer no view shows) it takes none.
        /// </summary>
        public override void RefreshInputSystem(object sender = null, bool pauseBeforeDwells = false)
        {
            var devices = ServiceContainer.GlobalInstance.GetServiceOrDefault<IInputDeviceFactory>();
            if (devices == null || IsDisposed)
                return;

            var devicesSettings = GridApp.ComputerSettings.AccessDevicesSettings;
            CreateInputManager(() => new InputProfile(devices, this, GridApp.RestStates, GridApp.IndicatorStatus, devicesSettings,
                GridApp.User.Settings.AccessSettings, _commandRepeater, ScreenPointRenderer, GridApp.TemporarySettings), true, pauseBeforeDwells);
        }

        private static IComputerControlImplementation Desktop => ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();

        public override bool HasCreatedDesktopTarget => _desktopTarget != null;

        public override bool HasCreatedDesktopDwellDisplayer => _desktopDwell != null;

        /// <summary>The desktop beyond the window, under computer control: the computer control plug-in's desktop.</summary>
        public override IDesktopTarget DesktopTarget =>
            LazyInitializer.EnsureInitialized(ref _desktopTarget, () => AddDisposable(new DesktopTargetViewModel(Desktop, this)));

        /// <summary>The dwell ring shown on the desktop when a dwell there does what computer control has waiting.</summary>
        public override IDesktopDwellDisplayer DesktopDwellDisplayer =>
            LazyInitializer.EnsureInitialized(ref _desktopDwell, () => AddDisposable(new DesktopDwellViewModel()));

        /// <summary>Whether computer control has a mouse action waiting for the access method's next dwell on the desktop.</summary>
        public override bool HasPendingComputerControlAction(AccessDeviceType deviceType) =>
            Desktop.DelayedMouseAction.TryGetValue(deviceType, out var action) && action != null;

        /// <summary>Does the mouse action waiting for the access method at the point, then tells it is done.</summary>
        public override void ActivateComputerControlAction(Int32Point point, AccessDeviceType deviceType, Action onCompleted)
        {
            if (Desktop.DelayedMouseAction.TryGetValue(deviceType, out var action) && action != null)
                action(point, false, onCompleted);
            else
                onCompleted?.Invoke();
        }
    }
}
