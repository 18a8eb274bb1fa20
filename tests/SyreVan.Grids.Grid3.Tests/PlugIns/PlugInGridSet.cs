using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Logging;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.ObjectModel;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>
    /// A grid set of the test's own, open in the program's headless window, whose cells the test touches by caption.
    /// </summary>
    public sealed class PlugInGridSet : IDisposable
    {
        private const string Settings = "<GridSetSettings><StartGrid>Start</StartGrid><GridSetFileFormatVersion>1</GridSetFileFormatVersion></GridSetSettings>";

        public StringWriter Log { get; } = new StringWriter();

        public HeadlessGridWindow Window { get; }

        private PlugInGridSet(string name, (string Name, string Xml)[] grids)
        {
            _ = ProgramFixture.Root;
            var path = Path.Combine(ProgramFixture.GridSetsFolder, name + ".gridset");
            if (File.Exists(path))
                File.Delete(path);
            ProgramFixture.WriteGridSet(name, Settings, grids);
            Window = new HeadlessGridWindow(new DesktopLogger(TextWriter.Synchronized(Log)));
        }

        public static async Task<PlugInGridSet> OpenAsync(string name, params (string Name, string Xml)[] grids)
        {
            var grids_ = new PlugInGridSet(name, grids);
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem(name + ".gridset"));
            if (grids_.Window.Viewer == null)
                throw new InvalidOperationException("The grid set did not open: " + grids_.Log + ProgramFixture.Log);
            return grids_;
        }

        /// <summary>Touches the cell with this caption (or "column,row"), as the headless program's user does.</summary>
        public void Touch(string caption) => Window.Execute(caption);

        public void Dispose()
        {
            Window.Dispose();
            GridApp.SetCurrentGridSetAsync().Wait();
        }

        /// <summary>A grid of the given cells, one row of at most six columns per six cells.</summary>
        public static (string, string) Grid(string name, params string[] cells)
        {
            var columns = Math.Min(6, Math.Max(1, cells.Length));
            var rows = (cells.Length + columns - 1) / columns;
            var xml = "<Grid><ColumnDefinitions>" + string.Concat(Enumerable.Repeat("<ColumnDefinition />", columns)) + "</ColumnDefinitions>" +
                      "<RowDefinitions>" + string.Concat(Enumerable.Repeat("<RowDefinition />", rows)) + "</RowDefinitions><Cells>" +
                      string.Concat(cells.Select((c, i) => $"<Cell X=\"{i % columns}\" Y=\"{i / columns}\">{c}</Cell>")) + "</Cells></Grid>";
            return (name, xml);
        }

        /// <summary>A cell with a caption that runs the commands, each an ID and its parameters (text, or XML as it is).</summary>
        public static string Button(string caption, params (string Id, (string Key, string Value)[] Parameters)[] commands) =>
            "<Content><Commands>" + string.Concat(commands.Select(c => $"<Command ID=\"{c.Id}\">" +
                string.Concat((c.Parameters ?? Array.Empty<(string, string)>()).Select(p => $"<Parameter Key=\"{p.Key}\">{(p.Value.StartsWith("<") ? p.Value : SecurityElement.Escape(p.Value))}</Parameter>")) + "</Command>")) +
            $"</Commands><CaptionAndImage><Caption>{SecurityElement.Escape(caption)}</Caption></CaptionAndImage></Content>";

        public static (string, (string, string)[]) Command(string id, params (string, string)[] parameters) => (id, parameters);

        /// <summary>A text parameter as the grid file holds it.</summary>
        public static string TextParameter(string text) => TextBaseSerializer.Serialize(TextBase.FromString(text), new SerializationContext()).ToString();

        /// <summary>A plug-in's special cell: a workspace, live cell or auto-content cell of its kind.</summary>
        public static string Special(string type, string subType, string caption = null) =>
            $"<Content><ContentType>{type}</ContentType><ContentSubType>{subType}</ContentSubType>" +
            (caption == null ? string.Empty : $"<CaptionAndImage><Caption>{SecurityElement.Escape(caption)}</Caption></CaptionAndImage>") + "</Content>";
    }
}
