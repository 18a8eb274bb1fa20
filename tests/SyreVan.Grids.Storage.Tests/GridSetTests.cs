/*
 * Tests saving and reopening grid sets in compressed archives that are backed by memory streams.
 * CreateGridSetFile builds a set of two grids, where only the Start grid has a picture, and
 * returns the archive bytes. The tests reopen those bytes in read or update mode, change or
 * inspect the set, save it through StorageContainerPersister, and reopen the result to check the
 * archive entries and file-map records. Other tests check how a licence key decides the encrypted
 * file name and the content encrypter, and how the format check treats later or unreadable files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.IO.Memory;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Tests
{
    public class GridSetTests
    {
        /// <summary>
        /// Arbitrary bytes that are only compared after round trips; nothing decodes them as an
        /// image.
        /// </summary>
        private static readonly byte[] Picture = Encoding.ASCII.GetBytes("picture of an apple");

        private static byte[] CreateGridSetFile()
        {
            var stream = new MemoryStream();
            // leaveOpen is true, so disposing the archive finishes writing it while the stream
            // stays readable for ToArray.
            using (var archive = new CompressedArchiveFolder("Food.gridset", stream, ArchiveMode.Create, true))
            {
                // Create gives the set a grid named "Start", and the next lines fill that grid.
                var gridSet = GridSet.Create(archive, "en-GB", 3, 2);
                // The file name is only an extension. The saved picture is named from the cell's X
                // and Y, so this cell at (1, 0) becomes Grids\Start\1-0.png.
                var image = new GridImage { File = FileData.FromBytes(".png", Picture) };
                gridSet.Grids["Start"].Grid.Cells.Add(new Cell { X = 1, Y = 0, Content = { CaptionAndImage = new CaptionAndImageCellContent("Apple", "Apple", image) } });
                gridSet.Grids.Add(new GridContainer(gridSet, "Drinks") { Grid = new Grid(true, 2, 2) });
                // The Tea cell's image has no file, so the Drinks grid adds no picture.
                gridSet.Grids["Drinks"].Grid.Cells.Add(new Cell { X = 0, Y = 1, Content = { CaptionAndImage = new CaptionAndImageCellContent("Tea", "Tea", new GridImage()) } });
                // Save runs inside the using block so the set is written before the archive is
                // disposed.
                StorageContainerPersister.Save(gridSet);
            }
            return stream.ToArray();
        }

        [Fact]
        public void CreatedGridSetIsSavedAndReopenedWithGridsAndCellsLoadedLazily()
        {
            using var archive = new CompressedArchiveFolder("Food.gridset", new MemoryStream(CreateGridSetFile()), ArchiveMode.Read);
            var gridSet = new GridSet(archive);

            Assert.Equal(new[] { "Drinks", "Start" }, gridSet.GridNames.OrderBy(n => n));
            Assert.Equal("Start", gridSet.GetHomeGridOrDefault());
            // Before any grid is touched, no file under Grids has been loaded.
            Assert.All(gridSet.GetFiles().Where(f => f.FileName.StartsWith("Grids")), f => Assert.False(f.IsLoaded));

            // Reading Start's grid loads only Start's grid.xml, as the asserts below show, and the
            // picture stays unloaded until Data is read.
            var cell = gridSet.Grids["Start"].Grid.Cells.Single();
            Assert.Equal((1, 0, "Apple"), (cell.X, cell.Y, cell.Content.CaptionAndImage.Caption));
            var picture = cell.Content.CaptionAndImage.Image.File;
            Assert.False(picture.IsLoaded);
            Assert.Equal(Picture, picture.Data);
            Assert.True(gridSet.GetFiles().Single(f => f.FileName == Path.Combine("Grids", "Start", "grid.xml")).IsLoaded);
            Assert.False(gridSet.GetFiles().Single(f => f.FileName == Path.Combine("Grids", "Drinks", "grid.xml")).IsLoaded);

            // The file map lists, for each grid.xml, the picture files that grid owns, using
            // backslash separators.
            var fileMap = StorageContainerPersister.LoadFileMap(archive);
            Assert.Equal(new[] { @"Grids\Start\1-0.png" }, fileMap.Entries.Single(e => e.StaticFile == @"Grids\Start\grid.xml").DynamicFiles);
        }
    
        [Fact]
        public void SavingInPlaceKeepsThePicturesOfGridsNotLoadedAndDropsRemovedGrids()
        {
            // The bytes are copied into a writable stream so the archive can be opened in Update
            // mode and read back afterwards.
            var stream = new MemoryStream();
            stream.Write(CreateGridSetFile());
            using (var archive = new CompressedArchiveFolder("Food.gridset", stream, ArchiveMode.Update, true))
            {
                var gridSet = new GridSet(archive);
                gridSet.Grids.Add(new GridContainer(gridSet, "Snacks"));
                // The new grid is switched to read-write before any cells are added to it.
                gridSet.Grids["Snacks"].Grid.EnableAccessMode(AccessMode.ReadWrite);
                // The cell keeps its default position (0, 0), so its picture is saved as 0-0.jpg.
                gridSet.Grids["Snacks"].Grid.Cells.Add(new Cell { Content = { CaptionAndImage = new CaptionAndImageCellContent("Crisps", "Crisps", new GridImage { File = FileData.FromBytes(".jpg", Picture) }) } });
                gridSet.Grids.Remove(gridSet.Grids["Drinks"]);
                StorageContainerPersister.Save(gridSet);
            }

            using var reopened = new CompressedArchiveFolder("Food.gridset", new MemoryStream(stream.ToArray()), ArchiveMode.Read);
            // Entry names are given forward slashes so the asserts hold whatever the platform's
            // separator is.
            var names = reopened.GetEntries(true).Select(e => e.FullName.Replace(Path.DirectorySeparatorChar, '/')).ToList();
            // Start's picture survives the save even though Start's grid was never loaded in this
            // session.
            Assert.Contains("Grids/Start/1-0.png", names);
            Assert.Contains("Grids/Snacks/0-0.jpg", names);
            Assert.DoesNotContain(names, n => n.StartsWith("Grids/Drinks/"));
            var gridSet2 = new GridSet(reopened);
            Assert.Equal(Picture, gridSet2.Grids["Start"].Grid.Cells.Single().Content.CaptionAndImage.Image.File.Data);
            Assert.Equal(new[] { @"Grids\Snacks\0-0.jpg" }, StorageContainerPersister.LoadFileMap(reopened).Entries.Single(e => e.StaticFile == @"Grids\Snacks\grid.xml").DynamicFiles);
        }

        [Fact]
        public void ALicenceKeyedGridSetIsNeitherWrittenNorOpenedWithoutTheContentKey()
        {
            // The program's content encrypter holds no key here.
            var encrypter = new ContentEncrypter();
            using var source = new CompressedArchiveFolder("Food.gridset", new MemoryStream(CreateGridSetFile()), ArchiveMode.Read);
            var gridSet = new GridSet(source);
            gridSet.Settings.LicenceKey = "LK-123";
            // Setting a licence key turns the ".gridset" name into ".gridsetx".
            var encryptedName = gridSet.GetEncryptionChangeFileName();
            Assert.Equal("Food.gridsetx", encryptedName);

            // Saving through an encrypter that holds no key throws UnauthorizedAccessException.
            Assert.Throws<UnauthorizedAccessException>(() =>
            {
                // GetContentEncrypterFunc maps a file extension to the encrypter, or to null when
                // the file is not encrypted.
                using var destination = new CompressedArchiveFolder(encryptedName, new MemoryStream(), ArchiveMode.Create, true, GridSet.GetContentEncrypterFunc(encrypter)(Path.GetExtension(encryptedName)));
                StorageContainerPersister.Save(gridSet, includeUnchanged: true, destinationArchiveFolder: destination);
            });

            using var folder = new MemoryArchiveFolder("Grid Sets");
            // Plain grid-set bytes are stored under the encrypted name.
            folder.WriteEntry(new MemoryStream(CreateGridSetFile()), encryptedName);
            ServiceContainer.GlobalInstance.AddService<IContentEncrypter>(encrypter);
            using (var refused = GridSet.OpenArchive(folder.GetEntry(encryptedName)))
            {
                // Opening the archive does not fail; the exception only comes when Settings is
                // read.
                Assert.Throws<UnauthorizedAccessException>(() => new GridSet(refused).Settings);
            }
        }

        [Theory]
        [InlineData("Food.gridset", "LK-1", "Food.gridsetx")]
        [InlineData("Food.gridsetx", null, "Food.gridset")]
        [InlineData("Food.gridsetx", "LK-1", null)]
        [InlineData("Food.gridset", "", null)]
        public void EncryptedExactlyWhenTheSetHasALicenceKey(string name, string licenceKey, string changedName)
        {
            using var archive = new MemoryArchiveFolder(name);
            var gridSet = GridSet.Create(archive, "en-GB", 2, 2);
            gridSet.Settings.LicenceKey = licenceKey;

            Assert.Equal(changedName, gridSet.GetEncryptionChangeFileName());
            var encrypter = new ContentEncrypter();
            // The extension match ignores case, so ".GRIDSETX" still gets the encrypter.
            Assert.Same(encrypter, GridSet.GetContentEncrypterFunc(encrypter)(".GRIDSETX"));
            Assert.Null(GridSet.GetContentEncrypterFunc(encrypter)(".gridset"));
        }
    
        [Fact]
        public void ACopiedGridSavesItsPicturesInItsOwnFolder()
        {
            var stream = new MemoryStream();
            stream.Write(CreateGridSetFile());
            using (var archive = new CompressedArchiveFolder("Food.gridset", stream, ArchiveMode.Update, true))
            {
                var gridSet = new GridSet(archive);
                // The copy is added under a new name in the same set.
                gridSet.Grids.Add(gridSet.Grids["Start"].Copy(gridSet, "Start copy"));
                StorageContainerPersister.Save(gridSet);
            }

            using var reopened = new CompressedArchiveFolder("Food.gridset", new MemoryStream(stream.ToArray()), ArchiveMode.Read);
            var gridSet2 = new GridSet(reopened);
            Assert.NotEqual(gridSet2.Grids["Start"].GridGuid, gridSet2.Grids["Start copy"].GridGuid);
            // The copied picture is written under the copy's own folder, and the original's
            // picture still loads.
            Assert.Equal(Picture, reopened.GetEntry(Path.Combine("Grids", "Start copy", "1-0.png")).Read().ToBytes());
            Assert.Equal(Picture, gridSet2.Grids["Start"].Grid.Cells.Single().Content.CaptionAndImage.Image.File.Data);
        }

        [Fact]
        public void AGridSetOfALaterFormatOrUnreadableCountsAsNewer()
        {
            // The check takes a factory that opens the archive. A set just created by this code is
            // not newer.
            Assert.False(GridSet.IsNewerGridSetFileFormat(() => new CompressedArchiveFolder("Food.gridset", new MemoryStream(CreateGridSetFile()), ArchiveMode.Read)));

            var later = new MemoryArchiveFolder("Later.gridset");
            // A settings file that declares format version 2 makes the set count as newer.
            later.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes("<GridSetSettings><GridSetFileFormatVersion>2</GridSetFileFormatVersion></GridSetSettings>")), Path.Combine("Settings0", "settings.xml"));
            Assert.True(GridSet.IsNewerGridSetFileFormat(() => later));

            // Three bytes that are not a zip cannot be read, and an unreadable set also counts as
            // newer.
            Assert.True(GridSet.IsNewerGridSetFileFormat(() => new CompressedArchiveFolder("Broken.gridset", new MemoryStream(new byte[] { 1, 2, 3 }), ArchiveMode.Read)));
        }
    }
}
