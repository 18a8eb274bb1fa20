/*
 * Round-trips data through the archive-folder types: a zip held in a MemoryStream is created,
 * reopened for update and read back, and a directory tree and a folder of zip files are written
 * and reread. The checks cover which folders and entries come out and how their FullName values
 * are formed.
 */
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.IO;
using SyreVan.IO.Compression;

namespace SyreVan.Common.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Reads an entry's whole content as text; the reader takes the entry stream and disposes
        /// it with itself.
        /// </summary>
        private static string ReadText(IArchiveEntry entry)
        {
            using var reader = new StreamReader(entry.Read());
            return reader.ReadToEnd();
        }

        private static void Write(IArchiveFolder folder, string path, string text)
        {
            folder.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes(text)), path);
        }

        [Fact]
        public void ZipRoundTripKeepsFoldersEntriesAndUpdates()
        {
            var stream = new MemoryStream();
            using (var created = new CompressedArchiveFolder("set.gridset", stream, ArchiveMode.Create, true))
            {
                Write(created, "Settings0/settings.xml", "<settings/>");
                // Backslash and slash separators both land under the same Grids folder, which is
                // why Grids later lists exactly Home and Info.
                Write(created, @"Grids\Home\grid.xml", "home");
                Write(created, "Grids/About/grid.xml", "about");
            }

            // Each mode reopens the same stream, so it is rewound first; the stream stays usable
            // after the previous folder is disposed.
            stream.Position = 0;
            using (var updated = new CompressedArchiveFolder("set.gridset", stream, ArchiveMode.Update, true))
            {
                // A path relative to a subfolder replaces the existing Grids/Home/grid.xml, so the
                // read below sees "home 2".
                Write(updated.GetFolder("Grids"), "Home/grid.xml", "home 2");
                updated.GetEntry("Settings0/settings.xml").Delete();
                updated.RenameEntry("Grids/About/grid.xml", "Grids/Info/grid.xml");
            }

            stream.Position = 0;
            using var read = new CompressedArchiveFolder("set.gridset", stream);
            var grids = read.GetFolder("Grids");
            Assert.Equal(new[] { "Home", "Info" }, grids.GetFolders().Select(f => f.Name).OrderBy(n => n));
            // Grids holds no entries directly; the recursive listing finds the two grid files.
            Assert.Empty(grids.GetEntries());
            Assert.Equal(2, grids.GetEntries(true).Count());
            Assert.Equal("home 2", ReadText(read.GetEntry(Path.Combine("Grids", "Home", "grid.xml"))));
            Assert.Equal(Path.Combine("Grids", "Info", "grid.xml"), grids.GetFolder("Info").GetEntries().Single().FullName);
            Assert.Null(read.GetEntry("Settings0/settings.xml"));
            // Deleting the only entry under Settings0 also removes the folder.
            Assert.Null(read.GetFolder("Settings0"));
        }

        [Fact]
        public void DiskFoldersAndZipFileCollectionsNameEntriesFromTheirRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "svc-" + Path.GetRandomFileName());
            try
            {
                using (var folder = new FileSystemArchiveFolder(root, ArchiveMode.Write))
                {
                    Write(folder.GetFolder("User"), "Settings/settings.xml", "s");
                }

                using (var folder = new FileSystemArchiveFolder(root))
                {
                    var user = folder.GetFolders().Single();
                    // A disk folder's FullName is absolute, while entry names are relative to the
                    // root the folder was opened on.
                    Assert.Equal(Path.Combine(root, "User"), user.FullName);
                    Assert.Equal(Path.Combine("User", "Settings", "settings.xml"), user.GetEntries(true).Single().FullName);
                    Assert.Null(folder.GetFolder("Missing"));
                }

                var collection = new ZipFilesArchiveCollection(null, root, new[] { ".gridset" });
                using (var created = collection.CreateArchive("a.gridset"))
                {
                    Write(created, "grid.xml", "x");
                }
                Assert.Equal(new[] { "a.gridset" }, collection.GetNames());
                using (var opened = collection.OpenArchive("a.gridset", ArchiveMode.Read))
                {
                    Assert.Equal("x", ReadText(opened.GetEntry("grid.xml")));
                }
                // A name with no archive on disk gives null rather than an exception.
                Assert.Null(collection.OpenArchive("b.gridset"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
