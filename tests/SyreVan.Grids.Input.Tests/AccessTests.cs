/*
 * Runs input sessions over simulated devices and a test grid. It checks that voice labels are
 * ignored while input is disabled, how indicator colours follow command status, and that temporary
 * dwell changes stay within bounds. It also checks the switch adapter catalogue and that a switch
 * press first wakes a dimmed screen. Enable adds an access method before Start opens the session,
 * and Grid records activations and lit cells for the assertions. The last test changes the static
 * power-saving timers, so it restores them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Common;
using SyreVan.Grids.Input.Adapters;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input.Tests
{
    public class AccessTests : InputTestBase
    {
        [Fact]
        public void SayingACellsLabelActivatesItUnlessInputIsDisabled()
        {
            Enable(new VoiceRecognitionAccessMethod());
            Start();
            // The voice device is given the grid's cells as its targets when the session starts.
            Assert.Equal(Grid.Cells, Devices.Voice.Targets);

            Devices.Voice.Hear("c2");
            Assert.Equal("c2", Grid.NextActivation());

            // Input stays disabled only while the token is held.
            using (Input.GetDisablingToken())
            {
                Devices.Voice.Hear("a1");
                Assert.True(Grid.NothingActivated());
            }
        }

        [Fact]
        public void AnIndicatorCellShowsWhetherItsCommandIsOnOrLocked()
        {
            var indicator = new IndicatorCell("rest", 0, 3, new Command(RestSwitchCommandDefinition.Instance));
            Grid.Cells.Add(indicator);
            Start();
            Assert.False(indicator.IsLit);

            // Selectable lights the indicator light green, Locked turns it red, and Off unlights
            // it.
            Grid.SetIndicator(RestSwitchCommandDefinition.Instance.ID, IndicatorStatus.Selectable);
            Assert.Equal(Colors.LightGreen, indicator.HighlightBackgroundColor);
            Grid.SetIndicator(RestSwitchCommandDefinition.Instance.ID, IndicatorStatus.Locked);
            Assert.Equal(Colors.Red, indicator.HighlightBackgroundColor);
            Grid.SetIndicator(RestSwitchCommandDefinition.Instance.ID, IndicatorStatus.Off);
            Assert.False(indicator.IsLit);
        }

        [Fact]
        public void ATemporaryDwellTimeChangesTheDwellWithinItsBounds()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell });
            Start();
            var dwell = TemporarySettings.OfType<TemporarySettingWatcher<TimeSpan>>().Single(w => w.Setting == TemporarySetting.PointerDwell);
            // The dwell starts at two seconds.
            Assert.Equal(TimeSpan.FromSeconds(2), dwell.CurrentValue);

            dwell.SetValue(0.5);
            Devices.Mouse.OnMove(new Point(150, 150), Tick.Now, CancellationToken.None);
            // After the change, resting the pointer at (150,150) over b2 activates it within 1.1
            // seconds, which is less than the two second default.
            Wait(1.1);
            Assert.Equal("b2", Grid.NextActivation());

            dwell.SetSpecificValue(TimeSpan.FromSeconds(20));
            // A value beyond the limit is capped at MaximumDwell.
            Assert.Equal(TemporarySettings.MaximumDwell, dwell.CurrentValue);
        }

        [Fact]
        public void TheSwitchAdapterCatalogueListsEachAdapterWithItsSwitches()
        {
            // With no Lake hardware, the catalogue has no Lake entry.
            var adapters = new SwitchAdapterProvider(new NoLakeHardware()).All.ToList();

            Assert.Equal(new[] { SwitchAdapterType.None, SwitchAdapterType.Joystick, SwitchAdapterType.Keyboard, SwitchAdapterType.Mouse, SwitchAdapterType.Touch, SwitchAdapterType.Sensory },
                adapters.Select(a => a.Type));
            // The switch counts line up with the types above: for example, Joystick has 16
            // switches and Keyboard has 8.
            Assert.Equal(new[] { 0, 16, 8, 3, 1, 8 }, adapters.Select(a => a.SwitchCount));
            Assert.Equal(new[] { SwitchAdapterType.Joystick, SwitchAdapterType.Keyboard }, adapters.Where(a => a.HasDirectionalInput).Select(a => a.Type));
            Assert.Equal("Joystick/Game controller", adapters[1].Name);

            // With Lake hardware available, the Lake adapter is added last with two switches.
            var lake = new SwitchAdapterProvider(new LakeHardware()).All.Last();
            Assert.Equal((SwitchAdapterType.LakeBLESwitches, 2), (lake.Type, lake.SwitchCount));
        }

        /// <summary>
        /// Stub that always reports Lake hardware as present; its device is never created here.
        /// </summary>
        private sealed class LakeHardware : ILakeHardwareService
        {
            public bool IsLakeHardwareAvailable => true;
            public IInputDevice CreateLakeSwitches() => null;
        }

        [Fact]
        public void WhileTheScreenIsDimmedTheFirstSwitchPressOnlyWakesIt()
        {
            Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });
            Start();
            var states = new List<TimerStateChange>();
            // Records each state change and clears the dim, so the next press is handled normally.
            EventHandler<PowerSavingTimerEventArgs> wake = (s, e) =>
            {
                states.Add(e.State);
                PowerSavingTimers.IsScreenDimmed = false;
            };
            PowerSavingTimers.TimerStateChanged += wake;
            try
            {
                PowerSavingTimers.IsScreenDimmed = true;
                Press(1);
                // The first press only resets the timers and does not reach the scan.
                Assert.Empty(Lit());
                Assert.Equal(new[] { TimerStateChange.TimersReset }, states);

                Press(1);
                Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
            }
            finally
            {
                // The timers are static and shared by every test, so the handler is removed and
                // the dim cleared even when an assertion fails.
                PowerSavingTimers.TimerStateChanged -= wake;
                PowerSavingTimers.IsScreenDimmed = false;
            }
        }
    }
}
