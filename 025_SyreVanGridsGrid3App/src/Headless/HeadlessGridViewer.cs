using System;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Desktop;
using SyreVan.EyeGaze.UI;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>
    /// The grid viewer of the headless program: it opens on the grid the user's navigation is on (the home grid
    /// of a newly opened grid set) and takes its input from the computer's input devices, as the windowed viewer does.
    /// </summary>
    public sealed class HeadlessGridViewer : GridViewer
    {
        // The eye gaze dot, drawn where the user looks (the windowed viewer's own renderer).
        private readonly ScreenPointRenderer _screenPointRenderer = new ScreenPointRenderer();

        public HeadlessGridViewer(GridSetViewModel gridSetViewModel, Func<GridViewer, IPlugInManager> createPlugInManager)
            : base(gridSetViewModel, createPlugInManager, GridApp.IndicatorStatus)
        {
            try
            {
                ChangeGrid(GridApp.Navigation.GetValidCurrentGrid());
                RefreshInputSystem();
                AddDisposeAction(() => InputManager?.Dispose());
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public override void RefreshInputSystem(object sender = null, bool pauseBeforeDwells = false)
        {
            var devicesSettings = GridApp.ComputerSettings.AccessDevicesSettings;
            InputManager = InputManager.CreateInputManager(this, devicesSettings,
                () => new InputProfile(new InputDeviceFactory(devicesSettings), this, GridApp.RestStates, GridApp.IndicatorStatus, devicesSettings,
                    GridApp.User.Settings.AccessSettings, _commandRepeater, _screenPointRenderer, GridApp.TemporarySettings),
                false);

            if (pauseBeforeDwells)
            {
                PauseBeforeDwellAfterJump();
            }
        }
    }
}
