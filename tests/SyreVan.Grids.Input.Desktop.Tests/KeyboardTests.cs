/*
 * Checks the keyboard acting as a switch adapter. In the first test, keys read from a text reader
 * through the keyboard hook pass through the session's mappings to the group scan. In the second,
 * a keyboard device wrapped in a switches adaptor turns arrow keys into axis positions and mapped
 * keys into switch Down and Up events, which are queued for comparison.
 */
using System.Collections.Concurrent;
using System.IO;
using SyreVan.Grids.Input.Adapters;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.WindowsHooks;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    public class KeyboardTests : DesktopInputTestBase
    {
        [Fact]
        public void AKeyTypedOnTheConsoleIsTheSwitchItIsMappedTo()
        {
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.Keyboard;
            // 'A' is the only mapped key, so typing 'z' lights nothing and 'a' advances the scan
            // to the first row.
            DeviceSettings.Switches.KeyboardMappings = new KeyboardMappingCollection(new[] { (int)'A' });
            Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });
            StartOnDevices();

            KeyboardHook.Read(new StringReader("z"));
            Assert.Empty(Lit());
            KeyboardHook.Read(new StringReader("a"));
            WaitUntil(() => Lit().Length == 3);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }

        [Fact]
        public void ArrowKeysAreAStickAndAHeldKeyIsOnePress()
        {
            const int left = 0x25, right = 0x27, a = 0x41;
            StartOnDevices();
            using var keyboard = new InputDeviceFactory(DeviceSettings).CreateKeyboardDevice(null);
            // Mapping order gives switch indexes: a is 0, left is 1 and right is 2, as the events
            // below show.
            using var adaptor = new KeyboardToSwitchesInputDeviceAdaptor(keyboard, new KeyboardMappingCollection(new[] { a, left, right }));
            var positions = new ConcurrentQueue<string>();
            var switches = new ConcurrentQueue<string>();
            adaptor.GetBehaviourOfType<IAxes>().PositionChanged += (s, e) => positions.Enqueue($"{e.X},{e.Y}");
            adaptor.GetBehaviourOfType<ISwitches>().Down += (s, e) => switches.Enqueue($"down {e.ButtonIndex}");
            adaptor.GetBehaviourOfType<ISwitches>().Up += (s, e) => switches.Enqueue($"up {e.ButtonIndex}");

            // Each hold or release adds exactly one position and one switch event, so both queues
            // grow in step and one count serves for both.
            foreach (var step in new[] { (left, true), (right, true), (left, false), (right, false) })
            {
                int count = positions.Count;
                if (step.Item2)
                    KeyboardHook.Hold(step.Item1);
                else
                    KeyboardHook.Release(step.Item1);
                WaitUntil(() => positions.Count == count + 1 && switches.Count == count + 1);
            }
            // The key's auto-repeat while held adds no presses.
            KeyboardHook.Hold(a);
            // A second Hold before Release acts as the key's auto-repeat.
            KeyboardHook.Hold(a);
            WaitUntil(() => switches.Count == 5);
            KeyboardHook.Release(a);
            WaitUntil(() => switches.Count == 6);

            // Left alone gives -1,0; adding right cancels it to 0,0; releasing left leaves right
            // at 1,0; releasing right returns to 0,0.
            Assert.Equal(new[] { "-1,0", "0,0", "1,0", "0,0" }, positions);
            Assert.Equal(new[] { "down 1", "down 2", "up 1", "up 2", "down 0", "up 0" }, switches);
        }
    }
}
