/*
 * Tests the grid set report: the compatibility scores for iPad and Grid Player, the symbol
 * libraries it names, Grid Player's size and count limits, and connectivity between grids. Small
 * string helpers build cell and grid XML, and ProgramFixture.WriteGridSet stores them as a grid
 * set. One test reads the report's summary through the settings window as a user would with
 * SummaryAsync. The others open the set and call an analyser directly.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridSetSettings;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class GridSetReportTests
    {
        /// <summary>
        /// Emits one Jump.To cell per target at X = i, with no Y. The grid declares two columns and
        /// one row, and callers pass at most two targets.
        /// </summary>
        private static string Jumps(params string[] targets)
        {
            var cells = "";
            for (int i = 0; i < targets.Length; i++)
                cells += $"<Cell X=\"{i}\"><Content><Commands><Command ID=\"Jump.To\"><Parameter Key=\"grid\">{targets[i]}</Parameter></Command></Commands></Content></Cell>";
            return $"<Grid><ColumnDefinitions><ColumnDefinition /><ColumnDefinition /></ColumnDefinitions><RowDefinitions><RowDefinition /></RowDefinitions><Cells>{cells}</Cells></Grid>";
        }

        /// <summary>
        /// Makes a cell in row 1 whose content has a ContentType and ContentSubType, such as a
        /// workspace or a live cell.
        /// </summary>
        private static string Special(int x, string type, string subType) =>
            $"<Cell X=\"{x}\" Y=\"1\"><Content><ContentType>{type}</ContentType><ContentSubType>{subType}</ContentSubType></Content></Cell>";

        /// <summary>
        /// Makes a captioned cell that runs one command with no parameters, such as Speech.SpeakNow
        /// or an unknown ID.
        /// </summary>
        private static string Button(int x, string caption, string commandId) =>
            $"<Cell X=\"{x}\"><Content><Commands><Command ID=\"{commandId}\" /></Commands><CaptionAndImage><Caption>{caption}</Caption></CaptionAndImage></Content></Cell>";

        /// <summary>
        /// Overload of Jumps for one cell: a jump to grid, captioned with that grid's name, at
        /// column x.
        /// </summary>
        private static string Jumps(int x, string grid) =>
            $"<Cell X=\"{x}\"><Content><Commands><Command ID=\"Jump.To\"><Parameter Key=\"grid\">{grid}</Parameter></Command></Commands><CaptionAndImage><Caption>{grid}</Caption></CaptionAndImage></Content></Cell>";

        /// <summary>
        /// Every grid is 3 columns by 2 rows. The cells are concatenated in order, and Grid() with
        /// no cells gives an empty Cells element.
        /// </summary>
        private static string Grid(params string[] cells) =>
            "<Grid><ColumnDefinitions><ColumnDefinition /><ColumnDefinition /><ColumnDefinition /></ColumnDefinitions><RowDefinitions><RowDefinition /><RowDefinition /></RowDefinitions><Cells>"
            + string.Concat(cells) + "</Cells></Grid>";

        /// <summary>The grid set report's summary, opened as the user does: the editor's settings, the grid set page, View report.</summary>
        private static async Task<string[]> SummaryAsync(string gridSet)
        {
            var (window, editor) = await ProgramWindows.OpenEditorAsync(gridSet + ".gridset");
            using var open = window;
            editor.FileTab.SettingsRibbonGroup.OpenUserSettingsCommand.Execute(null);
            var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
            try
            {
                settings.GridSetTab.ViewReportCommand.Execute(null);
                // The report loads in the background, so the test waits for the report page to
                // stop loading and then for the summary to hold at least 5 items.
                await ProgramWindows.WaitUntilAsync(() => settings.Tabs.CurrentPage is GridSetReportViewModel r && !r.ResultPanel.IsLoading, "the report did not finish");
                var summary = ((GridSetReportViewModel)settings.Tabs.CurrentPage).Sections.OfType<SummarySectionViewModel>().Single();
                await ProgramWindows.WaitUntilAsync(() => summary.Items.Count >= 5, "the summary is short");
                return summary.Items.Select(i => i.ToString()).ToArray();
            }
            finally
            {
                // The finally block closes the settings window even when a wait fails. The editor
                // window is disposed by the using above.
                await WindowManager.CloseAsync(settings);
                await ProgramWindows.WaitForClosedAsync(settings);
            }
        }

        [Fact]
        public async Task TheReportRatesTheGridSetForIPadAndGridPlayer()
        {
            // Start has two buttons in row 0 and a workspace and a live cell in row 1. Food has a
            // button and a jump back to Start. Nothing jumps to Island.
            ProgramFixture.WriteGridSet("Compatibility", ProgramWindows.GridSetSettings,
                ("Start", Grid(Button(0, "Hi", "Speech.SpeakNow"), Jumps(1, "Food"), Special(0, "Workspace", "Chat"), Special(1, "LiveCell", "Settings.BatteryPercentage"))),
                ("Food", Grid(Button(0, "Apple", "Speech.SpeakNow"), Jumps(1, "Start"))),
                ("Island", Grid(Button(0, "Lost", "No.SuchCommand"))));

            var summary = await SummaryAsync("Compatibility");

            // Island can't be reached, so its unknown command lowers neither score; the live cell is a page Grid Player lacks.
            Assert.Contains("100% compatible with iPad", summary);
            // One summary line holds the Grid Player score together with a score for each
            // reachable grid.
            var player = Assert.Single(summary, s => s.StartsWith("16% compatible with Grid Player"));
            Assert.Contains("Start 33%", player);
            Assert.Contains("Food 0%", player);
            Assert.DoesNotContain("Island", player);
            Assert.DoesNotContain("NotSupported", player); // each incompatibility in words
        }

        /// <summary>
        /// Shared limits for Grid Player: 2 grids per set, 100 per grid and 150 per set. The limits
        /// test writes images of 101 and 100 bytes against them.
        /// </summary>
        private static readonly GridSetLimits Limits = new GridSetLimits { MaximumGridsPerGridSet = 2, MaximumFileSizePerGrid = 100, MaximumGridSetFileSize = 150 };

        private static string Picture(int x, string image) =>
            $"<Cell X=\"{x}\"><Content><CaptionAndImage><Caption>{x}</Caption><Image>{image}</Image></CaptionAndImage></Content></Cell>";

        [Fact]
        public void SymbolsOfALibraryOnlyTheIPadHasMakeTheGridSetIncompatibleWithGridPlayerAlone()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Symbol libraries", ProgramWindows.GridSetSettings,
                ("Start", Grid(Picture(0, "[WIDGIT]apple.emf"), Picture(1, "[PCSHC#]pear.wmf"))), ("Other", Grid(Picture(0, "[widgit]cat.emf"))));
            using var gridSet = GridApp.UserGridSets.OpenGridSet(new GridSetItem("Symbol libraries.gridset"));

            var iPad = new IOSGridSetCompatibilityAnalyser(GridApp.PlugInDefinitions).GetCompatibilityReport(gridSet, Array.Empty<string>());
            // These limits are generous, so only symbol libraries can make the sets differ.
            var player = new GridPlayerGridSetCompatibilityAnalyser(new GridSetLimits { MaximumGridsPerGridSet = 350, MaximumFileSizePerGrid = 1000, MaximumGridSetFileSize = 1000 })
                .GetCompatibilityReport(gridSet, Array.Empty<string>());

            Assert.Equal("100% compatible with iPad", iPad.GetHeader("iPad"));
            Assert.Equal("Not compatible with Grid Player", player.GetHeader("Grid Player"));
            var start = player.GridCompatibilityReports.Single(g => g.GridName == "Start");
            // Other's lower-case widgit picture raises nothing and Start raises exactly one
            // incompatibility, so the one flagged is Start's PCSHC# picture.
            Assert.Equal(IncompatibilityType.SymbolLibraryNotSupportedOnGridPlayer, Assert.Single(start.GridIncompatibilities).Type);
            Assert.Empty(player.GridCompatibilityReports.Single(g => g.GridName == "Other").GridIncompatibilities);
        }

        [Fact]
        public async Task LibrariesWhoseIdsAreShorterOrLongerThanSixLettersAreNamedWhole()
        {
            // Library IDs of 3 and 10 letters.
            ProgramFixture.WriteGridSet("Library names", ProgramWindows.GridSetSettings, ("Start", Grid(Picture(0, "[PCS]pear.wmf"), Picture(1, "[SYMBOLSTIX]cat.emf"))));
            var (window, editor) = await ProgramWindows.OpenEditorAsync("Library names.gridset");
            using var open = window;

            var player = new GridPlayerGridSetCompatibilityAnalyser(Limits).GetCompatibilityReport(editor.GridSet.StorageGridSet, Array.Empty<string>());
            // Each library is reported by its whole ID in lower case and in quotes.
            Assert.Equal(new[] { "'pcs'", "'symbolstix'" }, player.GridCompatibilityReports.Single().GridIncompatibilities.Select(i => i.ID).OrderBy(n => n));
            var symbols = new SymbolsSectionViewModel();
            symbols.Analyse(editor.GridSet);
            // The symbols section fills its items later, so the test waits for both libraries and
            // then compares only the first line of each item.
            await ProgramWindows.WaitUntilAsync(() => symbols.Items.Count >= 2, "the symbols section names fewer than two libraries");
            Assert.Equal(new[] { "1 symbol from pcs", "1 symbol from symbolstix" }, symbols.Items.Select(i => i.ToString().Split(Environment.NewLine)[0]));
        }

        [Fact]
        public void GridPlayersLimitsReportOnlyWhatGoesBeyondThem()
        {
            _ = ProgramFixture.Root;
            // Three grids exceed the 2-grid limit. Start and Food each show one picture, and Drink
            // is empty.
            var path = ProgramFixture.WriteGridSet("Limits", ProgramWindows.GridSetSettings,
                ("Start", Grid(Picture(0, "-big.png"))), ("Food", Grid(Picture(0, "-full.png"))), ("Drink", Grid()));
            // Zero-filled image entries are added under Grids/<grid>/0-0-<image name>. Start's 101
            // bytes exceed the 100 allowed per grid, while Food's 100 sit at the limit and are not
            // reported.
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                foreach (var (entry, size) in new[] { ("Grids/Start/0-0-big.png", 101), ("Grids/Food/0-0-full.png", 100) })
                    using (var stream = zip.CreateEntry(entry).Open())
                        stream.Write(new byte[size]);
            }
            using var gridSet = GridApp.UserGridSets.OpenGridSet(new GridSetItem("Limits.gridset"));

            var report = new GridPlayerGridSetCompatibilityAnalyser(Limits).GetCompatibilityReport(gridSet, Array.Empty<string>());

            Assert.Equal(new[] { IncompatibilityType.GridCountExceeded, IncompatibilityType.GridSetSizeExceeded }, report.GridSetIncompatibilities.Select(i => i.Type));
            // The grid count incompatibility's Context is "2", the limit, not the 3 grids the set
            // holds.
            Assert.Equal("2", report.GridSetIncompatibilities.First().Context);
            Assert.Equal(IncompatibilityType.FileSizeExceeded, Assert.Single(report.GridCompatibilityReports.Single(g => g.GridName == "Start").GridIncompatibilities).Type);
            Assert.Empty(report.GridCompatibilityReports.Single(g => g.GridName == "Food").GridIncompatibilities);
        }

        [Fact]
        public void TheConnectivityReportFindsUnreachableGridsAndJumpsToMissingOnes()
        {
            _ = ProgramFixture.Root;
            // Start jumps to Food and to the missing "Gone", Food jumps back to Start, and Island
            // jumps to Food while nothing jumps to Island.
            ProgramFixture.WriteGridSet("Report", "<GridSetSettings><StartGrid>Start</StartGrid></GridSetSettings>",
                ("Start", Jumps("Food", "Gone")), ("Food", Jumps("Start")), ("Island", Jumps("Food")));
            using var gridSet = GridApp.UserGridSets.OpenGridSet(new GridSetItem("Report.gridset"));

            // The predicate accepts every value passed to it.
            var report = new ConnectivityAnalyser(gridSet, _ => true);

            Assert.Equal(new[] { "Island" }, report.InaccessibleGrids);
            Assert.Equal(new[] { "Start" }, report.GridsWithJumpsToMissingGrids);
        }
    }
}
