using System;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Tests
{
    public class ScanningTests : InputTestBase
    {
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

            Press(1);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
            Wait(0.5 + 1.5 + 0.05);
            Assert.Equal(new[] { "b1", "b2", "b3" }, Lit());

            Press(1);
            Assert.Equal(new[] { "b1" }, Lit());
            Wait(0.5 + 1.5 + 0.05);
            Assert.Equal(new[] { "b2" }, Lit());

            Press(1);
            Assert.Equal("b2", Grid.NextActivation());
            Assert.Empty(Lit());
        }
    }
}
