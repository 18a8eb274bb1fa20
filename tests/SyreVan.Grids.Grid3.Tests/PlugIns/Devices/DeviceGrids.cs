using System;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>Grid sets of the tests' own, of cells that run the device and OS plug-ins' commands, open in the program's window.</summary>
    internal static class DeviceGrids
    {
        /// <summary>A cell at (x, y): its caption, and its commands as (ID, parameters as key=value).</summary>
        public static string Cell(int x, int y, string caption, params (string Id, string[] Parameters)[] commands) =>
            $"<Cell X=\"{x}\" Y=\"{y}\"><Content><Commands>" +
            string.Concat(commands.Select(c => $"<Command ID=\"{c.Id}\">" +
                string.Concat(c.Parameters.Select(p => p.Split('=', 2)).Select(p => $"<Parameter Key=\"{p[0]}\">{SecurityElement.Escape(p[1])}</Parameter>")) + "</Command>")) +
            $"</Commands><CaptionAndImage><Caption>{caption}</Caption></CaptionAndImage></Content></Cell>";

        /// <summary>A live or auto-content cell at (x, y) of the given kind and type, with its cell parameters (key=value).</summary>
        public static string SpecialCell(int x, int y, string contentType, string subType, params string[] parameters) =>
            $"<Cell X=\"{x}\" Y=\"{y}\"><Content><ContentType>{contentType}</ContentType><ContentSubType>{subType}</ContentSubType>" +
            (parameters.Length == 0 ? string.Empty : $"<Parameters ID=\"{subType}\">" + string.Concat(parameters.Select(p => p.Split('=', 2)).Select(p => $"<Parameter Key=\"{p[0]}\">{SecurityElement.Escape(p[1])}</Parameter>")) + "</Parameters>") +
            "<CaptionAndImage /></Content></Cell>";

        /// <summary>Waits for the condition: a command that runs beside the user's next activation has its effect a little later.</summary>
        public static void Eventually(Func<bool> condition, Func<string> describe = null) =>
            Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10)), describe?.Invoke());

        public static (string Id, string[] Parameters) Command(string id, params string[] parameters) => (id, parameters);

        /// <summary>A grid of 6 columns and 4 rows holding the cells.</summary>
        public static string Grid(params string[] cells) => Grid(false, cells);

        /// <summary>A computer control grid (the program's window as a bar beside the other programs) holding the cells.</summary>
        public static string ComputerControlGrid(params string[] cells) => Grid(true, cells);

        private static string Grid(bool computerControl, string[] cells) =>
            $"<Grid><ComputerControl>{computerControl.ToString().ToLowerInvariant()}</ComputerControl><ColumnDefinitions>" + string.Concat(Enumerable.Repeat("<ColumnDefinition />", 6)) + "</ColumnDefinitions><RowDefinitions>" +
            string.Concat(Enumerable.Repeat("<RowDefinition />", 4)) + "</RowDefinitions><Cells>" + string.Concat(cells) + "</Cells></Grid>";

        /// <summary>Writes a grid set whose start grid holds the cells and opens it in the program's window.</summary>
        public static Task<HeadlessGridWindow> OpenAsync(string gridSetName, params string[] cells) => OpenGridAsync(gridSetName, Grid(cells));

        /// <summary>Writes a grid set of the one grid (its start grid), under a name of its own, and opens it in the program's window.</summary>
        public static async Task<HeadlessGridWindow> OpenGridAsync(string gridSetName, string gridXml)
        {
            _ = ProgramFixture.Root;
            gridSetName += Guid.NewGuid().ToString("N");
            ProgramFixture.WriteGridSet(gridSetName, "<GridSetSettings><StartGrid>Start</StartGrid></GridSetSettings>", ("Start", gridXml));
            var window = new HeadlessGridWindow(ServiceContainer.GlobalInstance.GetService<ILogger>());
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem(gridSetName + ".gridset"));
            if (window.Viewer?.Grid?.Name != "Start")
                throw new InvalidOperationException($"Grid set '{gridSetName}' did not open: " + ProgramFixture.Log);
            return window;
        }
    }
}
