using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class GridSetReportTests
    {
        private static string Jumps(params string[] targets)
        {
            var cells = "";
            for (int i = 0; i < targets.Length; i++)
                cells += $"<Cell X=\"{i}\"><Content><Commands><Command ID=\"Jump.To\"><Parameter Key=\"grid\">{targets[i]}</Parameter></Command></Commands></Content></Cell>";
            return $"<Grid><ColumnDefinitions><ColumnDefinition /><ColumnDefinition /></ColumnDefinitions><RowDefinitions><RowDefinition /></RowDefinitions><Cells>{cells}</Cells></Grid>";
        }

        [Fact]
        public void TheConnectivityReportFindsUnreachableGridsAndJumpsToMissingOnes()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Report", "<GridSetSettings><StartGrid>Start</StartGrid></GridSetSettings>",
                ("Start", Jumps("Food", "Gone")), ("Food", Jumps("Start")), ("Island", Jumps("Food")));
            using var gridSet = GridApp.UserGridSets.OpenGridSet(new GridSetItem("Report.gridset"));

            var report = new ConnectivityAnalyser(gridSet, _ => true);

            Assert.Equal(new[] { "Island" }, report.InaccessibleGrids);
            Assert.Equal(new[] { "Start" }, report.GridsWithJumpsToMissingGrids);
        }
    }
}
