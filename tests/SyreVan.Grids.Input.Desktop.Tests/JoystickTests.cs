/*
 * Drives a simulated game controller into the desktop input session and, in the second test,
 * straight into a joystick device built by the input device factory. Each test instance plugs in
 * its own controller in the field initializer, and Dispose unplugs it before the base class tears
 * the session down.
 */
using System;
using SharpDX.DirectInput;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    public class JoystickTests : DesktopInputTestBase
    {
        private readonly GameController _controller = GameControllers.Plug("Game controller", 0, 1000);

        [Fact]
        public void HoldingTheStickToTheRightMovesTheHighlightRight()
        {
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.Joystick;
            Enable(new JoystickScanningAccessMethod { AccessDeviceType = AccessDeviceType.Joystick });
            StartOnDevices();

            _controller.Move(1000, 500);
            // The first highlight lands on b2 after the stick moves.
            WaitUntil(() => Lit().Length == 1);
            Assert.Equal(new[] { "b2" }, Lit());
            // Held, the stick moves the highlight on once the scan has paused and advanced.
            WaitUntil(() =>
            {
                // Each check waits half a second first, giving the scan time to pause and advance
                // before the next look.
                Wait(0.5);
                return Lit().Length == 1 && Lit()[0] == "b3";
            });
        }

        [Fact]
        public void AControllerThatGoesAwayLetsGoOfItsButtonsAndDisconnects()
        {
            using var device = new InputDeviceFactory(DeviceSettings).CreateJoystickDevice();
            var switches = device.GetBehaviourOfType<ISwitches>();
            var events = new System.Collections.Concurrent.ConcurrentQueue<string>();
            switches.Down += (s, e) => events.Enqueue($"down {e.ButtonIndex}");
            switches.Up += (s, e) => events.Enqueue($"up {e.ButtonIndex}");
            WaitUntil(() => switches.IsConnected);

            _controller.Press(2);
            // Pressing button 2 gives one Down event.
            WaitUntil(() => events.Count == 1);
            _controller.Unplug();
            // Unplugging the controller while button 2 is held must produce the matching Up before
            // the device reports it is disconnected.
            WaitUntil(() => events.Count == 2);

            Assert.Equal(new[] { "down 2", "up 2" }, events);
            Assert.False(switches.IsConnected);
        }

        public override void Dispose()
        {
            _controller.Unplug();
            base.Dispose();
        }
    }
}
