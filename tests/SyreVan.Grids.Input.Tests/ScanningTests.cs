/*
 * Drives the scanning access methods with simulated switch presses, joystick input and waits, and
 * checks which cells of a three-row grid (rows a, b and c, three cells each) are lit or activated.
 * Each test enables one access method and sets its switches before calling Start. In automatic
 * scanning the waits expect the first advance within 0.5 + 1.5 seconds of the starting press and
 * each later one 1.5 seconds apart, with a small margin so each check lands after the step.
 */
using System;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Tests
{
    public class ScanningTests : InputTestBase
    {
        /// <summary>
        /// Enables group scanning with switch 1 as the advance switch; tests that need more
        /// switches set them on the returned object before Start.
        /// </summary>
        private GroupScanningAccessMethod Scanning(ScanningSelectionMethod selectionMethod = ScanningSelectionMethod.AutoScan)
        {
            var scanning = Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });
            scanning.ScanningAccessSettings.SelectionMethod = selectionMethod;
            return scanning;
        }

        [Fact]
        public void OneSwitchScansRowsThenCellsAndActivatesTheChosenCell()
        {
            Scanning();
            Start();

            // The first press starts the scan on row a, and one step later it has moved to row b.
            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
            Wait(0.5 + 1.5 + 0.05);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());

            // Pressing while row b is lit selects that row, so scanning goes on over its cells
            // from b1.
            Press(1);
            Assert.Equal(new[] { "b1" }, Lit());
            Wait(0.5 + 1.5 + 0.05);
            Assert.Equal(new[] { "b2" }, Lit());

            // A press on a lit cell activates it rather than going deeper.
            Press(1);
            Assert.Equal("b2", Grid.NextActivation());
            WaitUntil(() => Lit().Length == 0); // after the activated cell's flash

        }
    
        [Fact]
        public void HoldToAdvanceScansWhileTheSwitchIsHeldAndTheSecondSwitchSelects()
        {
            var scanning = Scanning(ScanningSelectionMethod.HoldToAdvance);
            scanning.ScanningAccessSettings.AcceptScanSwitch = new SwitchIdentifier(2);
            Start();

            // Switch 1 moves the scan only while held, so after this one-step hold the 3-second
            // idle wait must leave row b lit.
            Press(1, 0.5 + 1.5 + 0.1);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());
            Wait(3);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());

            // Switch 2 accepts: the first press enters row b at b1 and the second activates it.
            Press(2);
            Assert.Equal(new[] { "b1" }, Lit());
            Press(2);
            Assert.Equal("b1", Grid.NextActivation());
        }

        [Fact]
        public void TheReverseSwitchTurnsTheScanBackAndTheBackUpSwitchLeavesTheRow()
        {
            var scanning = Scanning();
            // Switch 3 reverses the scan direction and switch 4 backs out one level.
            scanning.ReverseScanSwitch = new SwitchIdentifier(3);
            scanning.BackUpOneLevelSwitch = new SwitchIdentifier(4);
            Start();

            Press(1);
            Wait(0.5 + 1.5 + 0.05);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());
            // Reversing while row b is lit sends the next step back to row a rather than on to row
            // c.
            Press(3);
            Wait(0.5 + 1.5 + 0.05);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());

            Press(1);
            Assert.Equal(new[] { "a1" }, Lit());
            // Backing up from a cell in row a lights the whole row again.
            Press(4);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }

        [Fact]
        public void EliminationNarrowsTheGridByGroupsUntilOneCellIsLeft()
        {
            Enable(new EliminationAccessMethod());
            Start();

            // The first press lights all nine cells; after that the test drops cells marked
            // un-highlighted, leaving only the group still in play.
            Press(1);
            Assert.Equal(9, Lit().Length);
            Press(2);
            Assert.Equal(new[] { "c1", "c2", "c3" }, Lit().Where(n => !Grid[n].IsUnHighlighted));
            // With one row of three cells left, a second press of switch 2 goes straight to c3 and
            // activates it.
            Press(2);
            Assert.Equal("c3", Grid.NextActivation());
        }

        [Fact]
        public void EliminationOverAllCellsSelectsTheGroupItShowed()
        {
            Enable(new EliminationAccessMethod { CellFilterType = CellFilterType.ScanAllCells });
            Grid.Cells.RemoveAll(c => c.Name[0] == 'c');
            Grid.Cells.AddRange(new[] { new Cell("c1", 0, 2), new Cell("c2", 1, 2), new Cell("c3", 2, 2) });
            Start();

            Press(1);
            // Two presses of switch 1 over all cells leave rows a and b in play.
            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3", "b1", "b2", "b3" }, Lit().Where(n => !Grid[n].IsUnHighlighted));
        }

        [Fact]
        public void JoystickSwitchesMoveFromTheCentreCellAndTheAcceptSwitchActivates()
        {
            // Only four direction switches are set; switch 1 is left out, and the test expects it
            // to accept.
            var joystick = Enable(new JoystickScanningAccessMethod
            {
                AccessDeviceType = AccessDeviceType.Switches,
                UpSwitch = new SwitchIdentifier(2), DownSwitch = new SwitchIdentifier(3),
                LeftSwitch = new SwitchIdentifier(4), RightSwitch = new SwitchIdentifier(5),
            });
            Start();
            Assert.Equal(new[] { "b2" }, Lit());

            // Holding a direction switch a little over 1.5 seconds moves one cell that way from
            // the centre b2: right to b3, then up to a3.
            Press(5, 1.5 + 0.05);
            Assert.Equal(new[] { "b3" }, Lit());
            Press(2, 1.5 + 0.05);
            Assert.Equal(new[] { "a3" }, Lit());

            Press(1);
            Assert.Equal("a3", Grid.NextActivation());
        }

        [Fact]
        public void AJoysticksAxesMoveTheScanOnlyOutsideTheDeadZone()
        {
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.Joystick;
            Enable(new JoystickScanningAccessMethod());
            Start();

            // An x of -0.4 held for 2 seconds is inside the dead zone, so the scan stays on b2.
            Devices.JoystickAxes.OnPositionChanged(-0.4, 0, Tick.Now);
            Wait(2);
            Assert.Equal(new[] { "b2" }, Lit());

            // An x of -0.9 is outside it and moves left to b1, while the y of 0.1 moves nothing up
            // or down.
            Devices.JoystickAxes.OnPositionChanged(-0.9, 0.1, Tick.Now);
            Wait(1.5 + 0.05);
            Devices.JoystickAxes.OnPositionChanged(0, 0, Tick.Now);
            Assert.Equal(new[] { "b1" }, Lit());

            Devices.JoystickButtons.OnDown(0, Tick.Now);
            Devices.JoystickButtons.OnUp(0, Tick.Now);
            Assert.Equal("b1", Grid.NextActivation());
        }
    
        [Fact]
        public void AutomaticScanningStopsAfterTheMaximumNumberOfPasses()
        {
            Scanning();
            Start();

            // Eight advances from row a land on row c, because rows a, b, c repeat and eight steps
            // end on c of the third pass.
            Press(1);
            Wait(0.5 + 8 * 1.5 + 0.1);
            Assert.Equal(new[] { "c1", "c2", "c3" }, Lit());
            // One more step would begin a fourth pass, so the scan stops and nothing stays lit.
            Wait(1.5);
            Assert.Empty(Lit());
            Wait(3);
            Assert.Empty(Lit());
        }

        [Fact]
        public void WithAcceptOnTimeoutReleasingTheScanSwitchSelectsAfterTheDwellTime()
        {
            var scanning = Scanning(ScanningSelectionMethod.HoldToAdvance);
            // No accept switch is set: releasing switch 1 starts a dwell after which the lit item
            // is selected.
            scanning.ScanningAccessSettings.AcceptScanMethodType = AcceptScanType.SelectOnTimeout;
            Start();

            Press(1, 0.5 + 1.5 + 0.1);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());
            // Row b is still lit 1.9 seconds after release and entered by 2.1 seconds, so the
            // dwell ends between the two.
            Wait(1.9);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());
            Wait(0.2);
            Assert.Equal(new[] { "b1" }, Lit());

            // A 0.1-second hold is too short to advance, so after release the dwell runs again and
            // activates b1.
            Press(1, 0.1);
            Wait(2.1);
            Assert.Equal("b1", Grid.NextActivation());
        }
    }
}
