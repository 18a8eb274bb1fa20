/*
 * Checks how raw switch, keyboard and joystick events pass through the input session before they
 * reach scanning or run commands: disabling tokens, rest state, short-press, repeat and long-hold
 * filters, key mappings, input redirection and accept-on-press. Commands bound to a switch are
 * added to the access switch settings, and each activation is read back as its list of command
 * IDs. Device events carry a zero-based index, so switch box index 2 is switch 3 in these tests.
 */
using System;
using System.Linq;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Input.Tests
{
    public class SwitchTests : InputTestBase
    {
        /// <summary>
        /// Group scanning advanced by switch 1, so any press that gets through lights row a.
        /// </summary>
        private void Scanning() => Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });

        /// <summary>
        /// Binds one command to a switch number, or to its long hold when longHold is true, in the
        /// shared switch settings; every test calls it before Start.
        /// </summary>
        private SwitchCommands SwitchRuns(int number, CommandDefinition command, bool longHold = false)
        {
            var switchCommands = new SwitchCommands { SwitchId = new SwitchIdentifier(number, longHold), Commands = new CommandCollection { new Command(command) } };
            Access.SwitchSettings.SwitchCommandsCollection.Add(switchCommands);
            return switchCommands;
        }

        /// <summary>
        /// Projects an activation to its command IDs in order, for comparing with the expected
        /// definitions.
        /// </summary>
        private string[] Run(Activation activation) => activation.Commands.Select(c => c.CommandDefinition.ID).ToArray();

        [Fact]
        public void WhileTheSessionHandsOutADisablingTokenSwitchesDoNothing()
        {
            Scanning();
            Start();

            // While the token is held a press neither starts the scan nor lights anything;
            // disposing it re-enables input.
            using (Input.GetDisablingToken())
            {
                Assert.False(Input.IsEnabled);
                Press(1);
                Assert.Empty(Lit());
            }

            Assert.True(Input.IsEnabled);
            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }

        [Fact]
        public void ASwitchWithCommandsRunsThemOnRelease()
        {
            Scanning();
            SwitchRuns(3, SpeakCommandDefinition.Instance);
            Start();

            // Switch 3 has a command, so nothing is activated until release, and the press does
            // not start the scan.
            Devices.SwitchBox.OnDown(2, Tick.Now);
            Assert.True(Grid.NothingActivated());
            Devices.SwitchBox.OnUp(2, Tick.Now);

            Assert.True(Grid.Activations.TryTake(out var activation, TimeSpan.FromSeconds(1)));
            Assert.Equal(new[] { SpeakCommandDefinition.Instance.ID }, Run(activation));
            Assert.Empty(Lit());
        }

        [Fact]
        public void WhileSwitchesRestOnlyASwitchThatEndsTheRestRunsItsCommands()
        {
            Scanning();
            SwitchRuns(3, SpeakCommandDefinition.Instance);
            SwitchRuns(4, RestSwitchCommandDefinition.Instance);
            Start();
            // Rest state is set after Start; while resting, a switch whose command is not the rest
            // command does nothing.
            Grid.SetRestState(AccessDeviceType.Switches, true);

            Press(3);
            Assert.True(Grid.NothingActivated());
            Press(4);
            Assert.True(Grid.Activations.TryTake(out var activation, TimeSpan.FromSeconds(1)));
            Assert.Equal(new[] { RestSwitchCommandDefinition.Instance.ID }, Run(activation));
        }

        [Fact]
        public void AShortPressIsFilteredOutAndALongerOneGetsThrough()
        {
            Scanning();
            // Presses shorter than 0.2 seconds are dropped: 0.1 is filtered out and 0.3 starts the
            // scan.
            Access.SwitchSettings.FilterShortPresses = true;
            Access.SwitchSettings.FilterShortPressesTime = TimeSpan.FromSeconds(0.2);
            Start();

            Press(1, 0.1);
            Assert.Empty(Lit());
            Press(1, 0.3);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }

        [Fact]
        public void ARepeatedPressTooSoonAfterTheLastIsFilteredOut()
        {
            Scanning();
            Access.SwitchSettings.FilterRepeatPresses = true;
            Access.SwitchSettings.FilterRepeatPressesTime = TimeSpan.FromSeconds(0.5);
            Start();
            Wait(0.1);

            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
            // Without the 0.5-second repeat filter this second press would select row a and light
            // only a1, so the whole row still lit shows it was dropped.
            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }

        [Fact]
        public void HoldingASwitchLongRunsItsLongHoldCommandsWithTheLongHoldSound()
        {
            Scanning();
            Access.SwitchSettings.LongHold = true;
            Access.SwitchSettings.LongHoldTime = TimeSpan.FromSeconds(1);
            Access.SwitchSettings.PlaySoundOnLongHold = true;
            SwitchRuns(3, SpeakCommandDefinition.Instance);
            // Switch 3 gets one binding for a normal press and one for a hold longer than the
            // 1-second threshold.
            SwitchRuns(3, RestSwitchCommandDefinition.Instance, longHold: true);
            Start();

            // A 1.2-second hold passes the threshold, so the long-hold command runs and the
            // long-hold sound is recorded.
            Press(3, 1.2);
            Assert.True(Grid.Activations.TryTake(out var activation, TimeSpan.FromSeconds(1)));
            Assert.Equal(new[] { RestSwitchCommandDefinition.Instance.ID }, Run(activation));
            Assert.Contains(AuditoryFeedbackType.LongHold, Grid.Sounds);

            // A 0.2-second press stays under the threshold and runs the normal command.
            Press(3, 0.2);
            Assert.True(Grid.Activations.TryTake(out activation, TimeSpan.FromSeconds(1)));
            Assert.Equal(new[] { SpeakCommandDefinition.Instance.ID }, Run(activation));
        }

        [Fact]
        public void AKeyMappedToASwitchActsAsThatSwitch()
        {
            Scanning();
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.Keyboard;
            // Key code 32 becomes switch 1 through mapping slot 0, while key 13 has no mapping and
            // is ignored.
            DeviceSettings.Switches.KeyboardMappings[0] = 32;
            Start();

            Devices.Keyboard.OnKeyDown(13, Tick.Now);
            Devices.Keyboard.OnKeyUp(13, Tick.Now);
            Assert.Empty(Lit());
            Devices.Keyboard.OnKeyDown(32, Tick.Now);
            Devices.Keyboard.OnKeyUp(32, Tick.Now);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }

        [Fact]
        public void WhileInputIsRedirectedASwitchPressGoesToTheRedirectionInstead()
        {
            Scanning();
            Start();
            var redirected = 0;
            // While a redirect delegate is set, each press calls it instead of reaching scanning;
            // setting it back to null restores normal handling.
            Input.InputRedirection.RedirectInput = () => redirected++;

            Press(1);
            Assert.Equal(1, redirected);
            Assert.Empty(Lit());

            Input.InputRedirection.RedirectInput = null;
            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }
    
        [Fact]
        public void WithAcceptOnPressEachOfTwoOverlappingPressesRunsItsCommandsOnce()
        {
            Scanning();
            // Accept-on-press runs a switch's commands as it goes down, so the second switch's
            // commands run while the first is still held.
            Access.SwitchSettings.AcceptOnSwitchPress = true;
            SwitchRuns(3, SpeakCommandDefinition.Instance);
            SwitchRuns(4, RestSwitchCommandDefinition.Instance);
            Start();

            Devices.SwitchBox.OnDown(2, Tick.Now);
            Assert.True(Grid.Activations.TryTake(out var first, TimeSpan.FromSeconds(1)));
            Devices.SwitchBox.OnDown(3, Tick.Now);
            Assert.True(Grid.Activations.TryTake(out var second, TimeSpan.FromSeconds(1)));
            Devices.SwitchBox.OnUp(2, Tick.Now);
            // Releasing both switches adds no further activation, since their commands already ran
            // on the presses.
            Devices.SwitchBox.OnUp(3, Tick.Now);

            Assert.Equal(new[] { SpeakCommandDefinition.Instance.ID }, Run(first));
            Assert.Equal(new[] { RestSwitchCommandDefinition.Instance.ID }, Run(second));
            Assert.True(Grid.NothingActivated());
        }
    }
}
