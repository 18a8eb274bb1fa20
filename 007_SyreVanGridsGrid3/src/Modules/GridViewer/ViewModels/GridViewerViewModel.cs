using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    /// <summary>The Grid Viewer that the program's window shows over the current grid set, with its menu.</summary>
    public class GridViewerViewModel : GridViewerViewModelBase
    {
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
    }
}
