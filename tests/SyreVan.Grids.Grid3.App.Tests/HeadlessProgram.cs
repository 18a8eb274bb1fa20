using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.App.Tests
{
    /// <summary>
    /// The program as the README starts it, in a process of its own (it sets up the program's one data store per process), on a copy
    /// of the sample data that the test adds to: the test types lines to it and reads its log.
    /// </summary>
    public sealed class HeadlessProgram : IDisposable
    {
        private readonly StringBuilder _log = new StringBuilder();
        private Process _program;

        public HeadlessProgram()
        {
            var sample = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(sample, "SyreVan.Grids.Grid3.App", "SampleData")))
                sample = Path.GetDirectoryName(sample);
            sample = Path.Combine(sample, "SyreVan.Grids.Grid3.App", "SampleData");
            Folder = Directory.CreateTempSubdirectory("grids-").FullName;
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
                Write(Path.GetRelativePath(sample, file), File.ReadAllBytes(file));
        }

        /// <summary>The data folder.</summary>
        public string Folder { get; }

        public string Log
        {
            get { lock (_log) return _log.ToString(); }
        }

        /// <summary>Writes a file of the data folder (its path relative to the folder).</summary>
        public string Write(string path, byte[] content)
        {
            path = Path.Combine(Folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return path;
        }

        public string Write(string path, string content) => Write(path, Encoding.UTF8.GetBytes(content));

        /// <summary>Adds a setting to the sample user's settings (an element of UserSettings, as XML).</summary>
        public void SetUserSetting(string xml)
        {
            var path = Path.Combine(Folder, "Users", "sample", "UserSettings", "UserSettings.xml");
            File.WriteAllText(path, File.ReadAllText(path).Replace("</UserSettings>", xml + "</UserSettings>"));
        }

        /// <summary>Makes the grid set the one the sample user starts with.</summary>
        public void StartWith(string gridSet)
        {
            var path = Path.Combine(Folder, "Users", "sample", "UserSettings", "UserSettings.xml");
            File.WriteAllText(path, File.ReadAllText(path).Replace("<StartupGridSet>Sample</StartupGridSet>", $"<StartupGridSet>{gridSet}</StartupGridSet>"));
        }

        /// <summary>Writes a grid set into the sample user's grid sets, its first grid its start grid: each grid's name and cells.</summary>
        public void WriteGridSet(string name, params (string Name, string[] Cells)[] grids)
        {
            using var zip = ZipFile.Open(Path.Combine(Folder, "Users", "sample", "Grid Sets", name + ".gridset"), ZipArchiveMode.Create);
            void Entry(string entry, string text)
            {
                using var writer = new StreamWriter(zip.CreateEntry(entry).Open());
                writer.Write(text);
            }
            Entry("Settings0/settings.xml", $"<GridSetSettings><StartGrid>{grids[0].Name}</StartGrid><GridSetFileFormatVersion>1</GridSetFileFormatVersion></GridSetSettings>");
            foreach (var (grid, cells) in grids)
            {
                var columns = Math.Max(1, Math.Min(6, cells.Length));
                Entry($"Grids/{grid}/grid.xml", "<Grid><ColumnDefinitions>" + string.Concat(Enumerable.Repeat("<ColumnDefinition />", columns)) + "</ColumnDefinitions><RowDefinitions>" +
                    string.Concat(Enumerable.Repeat("<RowDefinition />", (cells.Length + columns - 1) / columns)) + "</RowDefinitions><Cells>" +
                    string.Concat(cells.Select((c, i) => $"<Cell X=\"{i % columns}\" Y=\"{i / columns}\"><Content>{c}</Content></Cell>")) + "</Cells></Grid>");
            }
        }

        /// <summary>A cell's content: its caption and its commands, each an ID and its parameters (key, value).</summary>
        public static string Button(string caption, params (string Id, (string Key, string Value)[] Parameters)[] commands) =>
            "<Commands>" + string.Concat(commands.Select(c => $"<Command ID=\"{c.Id}\">" +
                string.Concat(c.Parameters.Select(p => $"<Parameter Key=\"{p.Key}\">{(p.Value.StartsWith("<") ? p.Value : SecurityElement.Escape(p.Value))}</Parameter>")) + "</Command>")) +
            $"</Commands><CaptionAndImage><Caption>{SecurityElement.Escape(caption)}</Caption></CaptionAndImage>";

        public static (string, (string, string)[]) Command(string id, params (string, string)[] parameters) => (id, parameters);

        /// <summary>A plug-in's special cell's content: a workspace, live cell or auto-content cell of its kind.</summary>
        public static string Special(string type, string subType) => $"<ContentType>{type}</ContentType><ContentSubType>{subType}</ContentSubType>";

        /// <summary>A text parameter as the grid file holds it.</summary>
        public static string TextParameter(string text) => TextBaseSerializer.Serialize(TextBase.FromString(text), new SerializationContext()).ToString();

        /// <summary>Starts the program on the data folder.</summary>
        public void Start()
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Folder, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
            start.ArgumentList.Add(Folder);
            _program = Process.Start(start);
            _program.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_log) _log.AppendLine(e.Data); };
            _program.BeginOutputReadLine();
        }

        /// <summary>Types lines to the program.</summary>
        public void Type(params string[] lines)
        {
            foreach (var line in lines)
                _program.StandardInput.WriteLine(line);
            _program.StandardInput.Flush();
        }

        /// <summary>Where the log stands now.</summary>
        public int Mark => Log.Length;

        /// <summary>Waits until the log since the mark holds the text; fails with the log when it doesn't in time.</summary>
        public void WaitFor(string text, int mark = 0, int seconds = 60)
        {
            if (!SpinWait.SpinUntil(() => Log.Substring(mark).Contains(text), TimeSpan.FromSeconds(seconds)))
                Assert.Fail($"The log has no '{text}':{Environment.NewLine}{Log.Substring(mark)}");
        }

        /// <summary>Types "quit", ends the input and waits for the program to end: its exit code.</summary>
        public int Quit()
        {
            Type("quit");
            _program.StandardInput.Close();
            if (!_program.WaitForExit(60000))
                Assert.Fail("The program did not end:" + Environment.NewLine + Log);
            _program.WaitForExit();
            return _program.ExitCode;
        }

        public void Dispose()
        {
            if (_program != null && !_program.HasExited)
                _program.Kill(true);
            _program?.Dispose();
        }
    }
}
