using System.IO;
using System.Linq;
using System.Text;
using SyreVan.IO;
using SyreVan.IO.Compression;

namespace SyreVan.Common.Tests
{
    public class ArchiveTests
    {
        /// <summary>A reversible test-only cipher; the product's own key is not known here.</summary>
        private sealed class TestEncrypter : IContentEncrypter
        {
            public void Encrypt(byte[] data, Stream output)
            {
                output.Write(data.Select((b, i) => (byte)(b ^ (0x5A + i))).ToArray());
            }

            public Stream Decrypt(byte[] data)
            {
                return new MemoryStream(data.Select((b, i) => (byte)(b ^ (0x5A + i))).ToArray());
            }
        }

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
                Write(created, @"Grids\Home\grid.xml", "home");
                Write(created, "Grids/About/grid.xml", "about");
            }

            stream.Position = 0;
            using (var updated = new CompressedArchiveFolder("set.gridset", stream, ArchiveMode.Update, true))
            {
                Write(updated.GetFolder("Grids"), "Home/grid.xml", "home 2");
                updated.GetEntry("Settings0/settings.xml").Delete();
                updated.RenameEntry("Grids/About/grid.xml", "Grids/Info/grid.xml");
            }

            stream.Position = 0;
            using var read = new CompressedArchiveFolder("set.gridset", stream);
            var grids = read.GetFolder("Grids");
            Assert.Equal(new[] { "Home", "Info" }, grids.GetFolders().Select(f => f.Name).OrderBy(n => n));
            Assert.Empty(grids.GetEntries());
            Assert.Equal(2, grids.GetEntries(true).Count());
            Assert.Equal("home 2", ReadText(read.GetEntry(Path.Combine("Grids", "Home", "grid.xml"))));
            Assert.Equal(Path.Combine("Grids", "Info", "grid.xml"), grids.GetFolder("Info").GetEntries().Single().FullName);
            Assert.Null(read.GetEntry("Settings0/settings.xml"));
            Assert.Null(read.GetFolder("Settings0"));
        }

        [Fact]
        public void EncryptedArchiveStoresCipherTextAndReadsOnlyThroughTheEncrypter()
        {
            var encrypter = new TestEncrypter();
            var stream = new MemoryStream();
            using (var created = new CompressedArchiveFolder("set.gridsetx", stream, ArchiveMode.Create, true, encrypter))
            {
                Write(created, "grid.xml", "<grid/>");
            }

            stream.Position = 0;
            using (var withoutKey = new CompressedArchiveFolder("set.gridsetx", stream, ArchiveMode.Read, true))
            {
                Assert.NotEqual("<grid/>", ReadText(withoutKey.GetEntry("grid.xml")));
            }

            stream.Position = 0;
            using var withKey = new CompressedArchiveFolder("set.gridsetx", stream, ArchiveMode.Read, true, encrypter);
            Assert.Equal("<grid/>", ReadText(withKey.GetEntry("grid.xml")));

            // Copying to a plain archive decrypts; copying to one with the same encrypter keeps the cipher text.
            using var plain = new CompressedArchiveFolder("plain", new MemoryStream(), ArchiveMode.Update);
            plain.CopyEntry(withKey.GetEntry("grid.xml"));
            Assert.Equal("<grid/>", ReadText(plain.GetEntry("grid.xml")));

            using var other = new CompressedArchiveFolder("copy", new MemoryStream(), ArchiveMode.Update, false, encrypter);
            other.CopyEntry(withKey.GetEntry("grid.xml"));
            Assert.Equal("<grid/>", ReadText(other.GetEntry("grid.xml")));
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
                    Assert.Equal(Path.Combine(root, "User"), user.FullName);
                    Assert.Equal(Path.Combine("User", "Settings", "settings.xml"), user.GetEntries(true).Single().FullName);
                    Assert.Null(folder.GetFolder("Missing"));
                }

                var collection = new ZipFilesArchiveCollection(extension => extension == ".gridsetx" ? new TestEncrypter() : null, root, new[] { ".gridset", ".gridsetx" });
                using (var created = collection.CreateArchive("a.gridsetx"))
                {
                    Write(created, "grid.xml", "x");
                }
                Assert.Equal(new[] { "a.gridsetx" }, collection.GetNames());
                using (var opened = collection.OpenArchive("a.gridsetx", ArchiveMode.Read))
                {
                    Assert.Equal("x", ReadText(opened.GetEntry("grid.xml")));
                }
                Assert.Null(collection.OpenArchive("b.gridset"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
