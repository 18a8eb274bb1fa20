using System.IO;
using System.IO.Compression;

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
}
