/*
 * Checks the emulated accessible buttons in a desktop input session. Function keys sent through
 * the keyboard hook stand for the buttons, and every activation they cause is queued on the test
 * grid. Next waits up to five seconds for the next queued activation, so a test presses before
 * calling it. The last test follows the firmware volume keys through rest, disabling tokens and
 * the touch access setting.
 */
using System;
using System.Linq;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.Grids.Input.Desktop.Hardware.GridPad;
using SyreVan.Grids.Input.Tests;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Input.WindowsHooks;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    public class AccessibleButtonTests : DesktopInputTestBase
    {
        /// <summary>
        /// Windows virtual-key codes; the tests show F1 maps to button 1 and F3 to button 3.
        /// </summary>
        private const int F1 = 0x70;
        private const int F3 = 0x72;

        private Activation Next()
        {
            Assert.True(Grid.Activations.TryTake(out var activation, TimeSpan.FromSeconds(5)), "No button was activated");
            return activation;
        }

        [Fact]
        public void APressOfAnEmulatedButtonActivatesItsCommandAndLightsItWhileHeld()
        {
            StartOnDevices();

            KeyboardHook.Press(F1);
            var activation = Next();
            var button = Assert.IsType<GridPadAccessibleButton>(activation.Trigger);
            Assert.Equal(1, button.ButtonIndex);
            Assert.IsType<RestEyeGazeCommandDefinition>(activation.Commands.Single().CommandDefinition);

            // The button's highlight is checked at the touch access priority.
            int touch = AccessDeviceType.Touch.ToPriority();
            KeyboardHook.Hold(F1);
            WaitUntil(() => button.IsHighlighted(touch));
            KeyboardHook.Release(F1);
            WaitUntil(() => !button.IsHighlighted(touch));
            // The hold and release also activate the button once, and this takes that activation
            // off the queue.
            Next();
        }

        [Fact]
        public void TheVolumeButtonsBelongToTheFirmware()
        {
            StartOnDevices();

            KeyboardHook.Press(F3);
            var activation = Next();
            Assert.Equal(3, ((GridPadAccessibleButton)activation.Trigger).ButtonIndex);
            Assert.IsType<FirmwareControlledPlaceholderCommand>(activation.Commands.Single().CommandDefinition);
            // The activation carries a placeholder command, while the button's own commands, asked
            // for with null arguments, are the device volume command.
            Assert.IsType<DeviceVolumeCommandDefinition>(((GridPadAccessibleButton)activation.Trigger).GetCommands(null, null).Single().CommandDefinition);
        }

        [Fact]
        public void TheFirmwareVolumeKeysWorkOnlyWhileTouchAccessIsOnAndAwake()
        {
            // Blocks on the feature task; the config is read after each change to see the volume
            // key state.
            var config = AccessibleButtons.GetFeature<IEriskayConfig>().Result;
            StartOnDevices();
            Assert.True(config.AreVolumeKeysEnabled);

            Grid.SetRestState(AccessDeviceType.Touch, true);
            Assert.False(config.AreVolumeKeysEnabled);
            Grid.SetRestState(AccessDeviceType.Touch, false);
            Assert.True(config.AreVolumeKeysEnabled);

            using (Input.GetDisablingToken())
            {
                Assert.False(config.AreVolumeKeysEnabled);
            }
            Assert.True(config.AreVolumeKeysEnabled);

            // With touch access off, disposing the session leaves the keys on, and a new session
            // started with the setting off turns them off.
            Access.SwitchSettings.AccessibleButtonConfig.IsTouchAccessEnabled = false;
            Input.Dispose();
            Input = null;
            Assert.True(config.AreVolumeKeysEnabled);
            StartOnDevices();
            Assert.False(config.AreVolumeKeysEnabled);
        }
    }
}
