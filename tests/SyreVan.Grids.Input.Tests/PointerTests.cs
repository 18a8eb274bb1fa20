/*
 * Exercises the pointer access methods through the mouse, mouse buttons and touch screen of
 * Devices. It covers dwell, hold and touch selection on the 3 × 3 grid, and what happens to points
 * outside the grid's 300 × 300 bounds, where the desktop, the dwell ring and zoom-to-click take
 * over. Each test enables an access method and calls Start. It then moves or presses devices
 * stamped with the manual tick's time and advances that tick with Wait. Results are read from
 * which cells are lit, the grid's activation queue and the records kept by Desktop and
 * DwellDisplayer.
 */
using System;
using System.Linq;
using System.Threading;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Tests
{
    public class PointerTests : InputTestBase
    {
        /// <summary>
        /// Reports the move at the current ticked time; a point (x, y) lies in column x / 100, row
        /// y / 100, so (150, 150) is b2 and (50, 250) is c1.
        /// </summary>
        private void MoveMouse(double x, double y) => Devices.Mouse.OnMove(new Point(x, y), Tick.Now, CancellationToken.None);

        [Fact]
        public void DwellingOnACellShowsProgressThenActivatesItAfterTheDwellTime()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell });
            Start();

            MoveMouse(150, 150);
            // Progress near 0.5 after 1 s puts the dwell time near 2 s, which the further 1.1 s
            // completes.
            Wait(1);
            Assert.Equal(new[] { "b2" }, Lit());
            Assert.InRange(Grid["b2"].Progress, 0.4, 0.6);
            Assert.Equal(CountdownIndicatorStyle.DwellClicker, Grid["b2"].ProgressStyle);
            Assert.True(Grid.NothingActivated());

            Wait(1.1);
            Assert.Equal("b2", Grid.NextActivation());
        }

        [Fact]
        public void MovingOffACellBeforeTheDwellTimeActivatesNothing()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell });
            Start();

            MoveMouse(150, 150);
            Wait(1.5);
            // Neither stay reaches the 2 s dwell, and leaving b2 leaves only a1 lit.
            MoveMouse(50, 50);
            Wait(1.5);
            Assert.Equal(new[] { "a1" }, Lit());
            Assert.True(Grid.NothingActivated());
        }

        [Fact]
        public void ATouchActivatesTheTouchedCellWhenReleased()
        {
            Enable(new TouchAccessMethod());
            Start();

            Devices.TouchScreen.OnMove(new Point(250, 50), Tick.Now, CancellationToken.None);
            // Touch switch 0 goes down after the touch point was set at (250, 50), so the press
            // lights a3 and only its release activates it.
            Devices.Touches.OnDown(0, Tick.Now);
            Assert.Equal(new[] { "a3" }, Lit());
            Assert.True(Grid.NothingActivated());

            Devices.Touches.OnUp(0, Tick.Now);
            Assert.Equal("a3", Grid.NextActivation());
        }

        [Fact]
        public void OffTheGridThePointerMovesTheComputersMouse()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell, ComputerControlAccess = ComputerControlAccess.MouseMove });
            Start();

            // (800, 600) lies outside the grid's 0–300 bounds, so the move goes to the desktop;
            // the later move onto b2 adds no desktop move.
            MoveMouse(800, 600);
            Assert.Equal(new Point(800, 600), Assert.Single(Grid.Desktop.MouseMoves));
            Assert.Empty(Lit());

            MoveMouse(150, 150);
            Assert.Single(Grid.Desktop.MouseMoves);
            Assert.Equal(new[] { "b2" }, Lit());
        }
    
        [Fact]
        public void HoldingTheButtonOnACellForTheHoldTimeActivatesItAndAnEarlyReleaseDoesNot()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Hold });
            Start();

            MoveMouse(50, 250);
            Devices.MouseButtons.OnDown(0, Tick.Now);
            // A 1 s hold followed by 2 s of waiting activates nothing, while a 2.1 s hold does, so
            // the hold time lies between those two.
            Wait(1);
            Devices.MouseButtons.OnUp(0, Tick.Now);
            Wait(2);
            Assert.True(Grid.NothingActivated());

            Devices.MouseButtons.OnDown(0, Tick.Now);
            Wait(2.1);
            Assert.Equal("c1", Grid.NextActivation());
            Devices.MouseButtons.OnUp(0, Tick.Now);
        }
    
        [Fact]
        public void DwellToClickStartsADwellOffTheGridThatMovingAwayCancelsAndCompletingClicks()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell, ComputerControlAccess = ComputerControlAccess.Dwell });
            Start();
            // The grid now reports a pending computer control action for every device type.
            Grid.PendingComputerControlAction = true;

            MoveMouse(800, 600);
            Assert.Equal(new Point(800, 600), Grid.DwellDisplayer.StartedAt);
            Assert.Equal(TimeSpan.FromSeconds(2), Grid.DwellDisplayer.Duration);
            // A 30 px move keeps the ring going, while the move 100 px from its start cancels it.
            MoveMouse(830, 600);
            Assert.True(Grid.DwellDisplayer.IsDwelling);
            MoveMouse(900, 600);
            Assert.False(Grid.DwellDisplayer.IsDwelling);

            // Complete reads StartedAt, so this move must have started a new ring at (1000, 500).
            // Complete never clears StartedAt, so IsDwelling turning false shows the input side
            // cancelled the ring after the click.
            MoveMouse(1000, 500);
            Grid.DwellDisplayer.Complete();
            Assert.Equal(new Int32Point(1000, 500), Assert.Single(Grid.ComputerControlClicks));
            Assert.False(Grid.DwellDisplayer.IsDwelling);
        }
    
        [Fact]
        public void InComputerControlZoomToClickHandsTheDesktopThePointsOffTheGridAndALostPointerCancelsTheZoom()
        {
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell });
            Start();
            MoveMouse(800, 600);
            // Until IsComputerControl is set, an off-grid point produces no zoom input.
            Assert.Empty(Grid.Desktop.ZoomInput);

            Grid.IsComputerControl = true;
            MoveMouse(800, 600);
            var (point, zoom) = Assert.Single(Grid.Desktop.ZoomInput);
            Assert.Equal(new Point(800, 600), point);
            Assert.Equal((6.0, TimeSpan.FromSeconds(2.5)), (zoom.Magnification, zoom.ZoomTime));

            var cancels = Grid.Desktop.ZoomCancels;
            // A NaN point is a lost pointer; its zoom cancel comes after more than 0.2 s but
            // within 0.3 s of ticked time.
            MoveMouse(double.NaN, double.NaN);
            Wait(0.2);
            Assert.Equal(cancels, Grid.Desktop.ZoomCancels);
            Wait(0.1);
            Assert.Equal(cancels + 1, Grid.Desktop.ZoomCancels);
        }
    
        [Fact]
        public void WhenTheChosenSwitchInterfaceIsNotThereThePointerStillWorks()
        {
            // LakeBLESwitches is chosen while NoLakeHardware reports no such hardware and creates
            // no switches, so the chosen switch interface is absent for the group scanning method.
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.LakeBLESwitches;
            Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });
            Enable(new PointerAccessMethod { SelectionMethod = ScreenSelectionMethod.Dwell });
            Start();

            MoveMouse(150, 150);
            Wait(2.1);
            Assert.Equal("b2", Grid.NextActivation());
        }
    }
}
