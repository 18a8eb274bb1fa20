using System.IO;
using System.IO.Compression;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>
    /// The animation libraries installed on the tests' computer before the program starts (the Symoji plug-in looks for
    /// its library once, as the program starts): interactive learning's and Symoji's, each holding one animation and its
    /// page, and neither a licence key.
    /// </summary>
    public static class AnimationLibraries
    {
        public const string Animation = "dog";
        public const string Symoji = "faces";

        public static void Install(string dataFolder)
        {
            var symbols = Directory.CreateDirectory(Path.Combine(dataFolder, "Symbols")).FullName;
            Write(Path.Combine(symbols, "interl.symbols"), Animation);
            Write(Path.Combine(symbols, "symoji.symbols"), Symoji);
        }

        private static void Write(string path, string animation)
        {
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            using var page = new StreamWriter(zip.CreateEntry($"media/animations/{animation}/activity.html").Open());
            page.Write("<html><body></body></html>");
        }
    }

    /// <summary>An animation's player as the program's view sets it up: it takes the keys and scripts the plug-in queues for the animation.</summary>
    public sealed class AnimationPlayer : System.IDisposable
    {
        private readonly System.Collections.Generic.List<string> _scripts = new System.Collections.Generic.List<string>();
        private readonly System.Text.StringBuilder _keys = new System.Text.StringBuilder();

        public AnimationPlayer(BrowserAnimationPlugInBase plugIn)
        {
            plugIn.AnimationPlayer = this;
            plugIn.KeyPress += (s, e) => TakeKeys(plugIn);
            plugIn.JavaScriptActionEvent += (s, e) => TakeScripts(plugIn);
            TakeKeys(plugIn);
            TakeScripts(plugIn);
        }

        public string Keys { get { lock (_keys) return _keys.ToString(); } }

        public string[] Scripts { get { lock (_scripts) return _scripts.ToArray(); } }

        public bool Disposed { get; private set; }

        private void TakeKeys(BrowserAnimationPlugInBase plugIn) { lock (_keys) _keys.Append(string.Concat(plugIn.GetKeyPresses())); }

        private void TakeScripts(BrowserAnimationPlugInBase plugIn) { lock (_scripts) _scripts.AddRange(plugIn.GetJavaScriptActions()); }

        public void Dispose() => Disposed = true;
    }
}
