using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Grid sets the plug-in tests write, opened in the program's headless window on their first grid.</summary>
    internal static class PlugInGrids
    {
        /// <summary>A cell at column x, row y: its caption and its commands' XML.</summary>
        public static string Cell(int x, int y, string caption, params string[] commands) =>
            $"<Cell X=\"{x}\" Y=\"{y}\"><Content><Commands>{string.Concat(commands)}</Commands>" +
            $"<CaptionAndImage><Caption>{caption}</Caption></CaptionAndImage></Content></Cell>";

        /// <summary>A command by ID with its parameters (key, value).</summary>
        public static string Command(string id, params (string Key, string Value)[] parameters) =>
            $"<Command ID=\"{id}\">{string.Concat(parameters.Select(p => $"<Parameter Key=\"{p.Key}\">{p.Value}</Parameter>"))}</Command>";

        /// <summary>A cell holding a special cell: a workspace, a live cell or an auto-content cell of the given type.</summary>
        public static string SpecialCell(int x, int y, string contentType, string subType) =>
            $"<Cell X=\"{x}\" Y=\"{y}\"><Content><ContentType>{contentType}</ContentType><ContentSubType>{subType}</ContentSubType></Content></Cell>";

        public static string Grid(int columns, int rows, params string[] cells) =>
            "<Grid><ColumnDefinitions>" + string.Concat(Enumerable.Repeat("<ColumnDefinition />", columns)) + "</ColumnDefinitions>" +
            "<RowDefinitions>" + string.Concat(Enumerable.Repeat("<RowDefinition />", rows)) + "</RowDefinitions>" +
            "<Cells>" + string.Concat(cells) + "</Cells></Grid>";

        /// <summary>Where the log stands now.</summary>
        public static int LogMark => ProgramFixture.Log.GetStringBuilder().Length;

        /// <summary>What the program logged since the mark.</summary>
        public static string LogSince(int mark)
        {
            while (true)
            {
                try
                {
                    return ProgramFixture.Log.ToString().Substring(mark);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // The program was writing to the log meanwhile.
                }
            }
        }

        /// <summary>Waits until what the program logged since the mark holds the text (speech is logged when spoken).</summary>
        public static bool WaitForLogSince(int mark, string text) =>
            SpinWait.SpinUntil(() => LogSince(mark).Contains(text), TimeSpan.FromSeconds(20));

        /// <summary>Writes the grid set (a new name each time) and opens it in a headless window on its first grid.</summary>
        public static async Task<HeadlessGridWindow> OpenAsync(params (string Name, string Xml)[] grids)
        {
            _ = ProgramFixture.Root;
            var name = "PlugIns" + Guid.NewGuid().ToString("N");
            ProgramFixture.WriteGridSet(name, $"<GridSetSettings><StartGrid>{grids[0].Name}</StartGrid></GridSetSettings>", grids);
            var window = new HeadlessGridWindow(ServiceContainer.GlobalInstance.GetService<ILogger>());
            var mark = LogMark;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem(name + ".gridset"));
            Assert.True(window.Viewer != null, LogSince(mark));
            Assert.Equal(grids[0].Name, window.Viewer.Grid.Name);
            return window;
        }
    }
}
