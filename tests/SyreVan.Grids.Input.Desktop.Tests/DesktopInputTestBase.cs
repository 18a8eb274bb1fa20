using System;
using System.IO;
using SyreVan.Common;
using SyreVan.EriskayLib;
using SyreVan.EyeGaze;
using SyreVan.EyeGaze.Desktop;
using SyreVan.Grids.Input.Desktop.Hardware.GridPad;
using SyreVan.Grids.Input.Tests;
using SyreVan.Services;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    /// <summary>
    /// An input session over the computer's devices as the input device factory creates them. The program runs
    /// with the app setting AccessibleButtons=Debug, so its accessible buttons are the emulation's (F1 to F8).
    /// </summary>
    public abstract class DesktopInputTestBase : InputTestBase
    {
        protected static readonly IEriskayService AccessibleButtons;

        static DesktopInputTestBase()
        {
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(AppContext.BaseDirectory, "AccessibleButtonsDebug.config"));
            AccessibleButtons = GridPadAccessibleHardwareFactory.CreateService();
        }

        protected DesktopInputTestBase()
        {
            ServiceContainer.GlobalInstance.AddService<IEyeGazeDeviceFactory>(new EyeGazeDeviceFactory(new HardwareEvents(), new Int32Rect(0, 0, 1000, 800)));
            ServiceContainer.GlobalInstance.AddService<IEriskayService>(AccessibleButtons);
        }

        /// <summary>Opens the input session as the grid viewer does, over the devices of the input device factory.</summary>
        protected InputManager StartOnDevices()
        {
            Input = InputManager.CreateInputManager(Grid, DeviceSettings,
                () => new InputProfile(new InputDeviceFactory(DeviceSettings), Grid, Grid, Grid, DeviceSettings, Access, Grid, null, TemporarySettings), false);
            return Input;
        }
    }
}
