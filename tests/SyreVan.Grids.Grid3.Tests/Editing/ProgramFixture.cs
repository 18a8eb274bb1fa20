using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.App;
using SyreVan.Logging;
using TonicStandard.Tests;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    /// <summary>
    /// The program started once for the process (its data store is set once) over a data folder of the tests' own:
    /// the sample user with the sample grid set and the grid sets the tests write.
    /// </summary>
    public static class ProgramFixture
    {
        private static readonly Lazy<CompositionRoot> _root = new Lazy<CompositionRoot>(Start, LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>What the program logs; read while the program's threads write to it.</summary>
        public static StringWriter Log { get; } = new LockedStringWriter();

        public static CompositionRoot Root => _root.Value;

        /// <summary>
        /// The voice provider's server for the whole run, on this machine (no test reaches the provider's own server):
        /// it refuses the program's key, so the provider lists no voices and downloads none.
        /// </summary>
        public static RefusingVoiceServer VoiceServer { get; private set; }

        public static string GridSetsFolder => Path.Combine(Root.DataFolder, "Users", "sample", "Grid Sets");

        private static CompositionRoot Start()
        {
            var folder = Directory.CreateTempSubdirectory("grid3-editing-").FullName;
            var sample = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(sample, "SyreVan.Grids.Grid3.App", "SampleData")))
                sample = Path.GetDirectoryName(sample);
            sample = Path.Combine(sample, "SyreVan.Grids.Grid3.App", "SampleData");
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(folder, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            // A speech engine's voice installed in the program folder (the engines look in SyreVan/ of the current folder
            // when Program Files has no path); it needs a licence, which the machine's licence manager doesn't give.
            Environment.CurrentDirectory = folder;
            foreach (var voice in new[] { "Daniel" })
            {
                var voices = Directory.CreateDirectory(Path.Combine(folder, "SyreVan", "Common", "Speech", "Nuance3.0", "ENG")).FullName;
                File.WriteAllText(Path.Combine(voices, voice + ".voice"), $"name={voice}\nlanguage=British English\ntlw=ENG\ntype=Female\nage=Adult\nlocale=en-GB\n");
            }
            PlugIns.AnimationLibraries.Install(folder);
            PlugIns.MessageBarTests.InstallSymbols(folder);

            // The user's application data (where the voice provider's voices are kept) is in the tests' folder too.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            VoiceServer = new RefusingVoiceServer();
            var root = new CompositionRoot(folder, new DesktopLogger(TextWriter.Synchronized(Log)), new HeadlessDispatcher());
            root.Start();
            if (GridApp.User == null)
                throw new InvalidOperationException("The program did not log its user in: " + Log);
            // The tests open the program's main window themselves (in the headless window, or a GridWindowViewModel alone): the
            // start's goes, since one main window at a time takes the grid sets and jumps.
            root.Window?.Dispose();
            return root;
        }

        /// <summary>Writes a grid set file into the user's grid sets: settings, then each grid's XML by name.</summary>
        public static string WriteGridSet(string name, string settingsXml, params (string Name, string Xml)[] grids) =>
            WriteGridSetFile(Path.Combine(GridSetsFolder, name + ".gridset"), settingsXml, grids);

        /// <summary>Writes a grid set file where the path says (e.g. outside the user's grid sets, to import).</summary>
        public static string WriteGridSetFile(string path, string settingsXml, params (string Name, string Xml)[] grids)
        {
            // Written elsewhere and moved in whole: the program's folder watcher may open a file the moment it appears.
            var written = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (var zip = ZipFile.Open(written, ZipArchiveMode.Create))
            {
                Write(zip, "Settings0/settings.xml", settingsXml);
                foreach (var grid in grids)
                    Write(zip, $"Grids/{grid.Name}/grid.xml", grid.Xml);
            }
            File.Move(written, path);
            return path;
        }

        /// <summary>Waits until the log holds the text (what the program does in the background is logged when done).</summary>
        public static bool WaitForLog(string text, int seconds = 20)
        {
            return SpinWait.SpinUntil(() => Log.ToString().Contains(text), TimeSpan.FromSeconds(seconds));
        }

        private static void Write(ZipArchive zip, string entryName, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(entryName).Open()))
                writer.Write(text);
        }
    }

    /// <summary>A string writer whose writes and reads take one lock.</summary>
    internal sealed class LockedStringWriter : StringWriter
    {
        public override void Write(char value) { lock (this) base.Write(value); }
        public override void Write(string value) { lock (this) base.Write(value); }
        public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
        public override string ToString() { lock (this) return base.ToString(); }
    }
}
