/*
 * Checks the photo viewer, folder browsing and camera snapshots by writing small picture files
 * into the data folder and reading which file the live cell at column 0, row 0 shows.
 * ClearPictures deletes the whole pictures folder first, so files from earlier tests cannot change
 * the order or the count. Moving between photos completes after Execute returns, so AssertShows
 * polls through Eventually. The camera test changes and saves the computer settings, and puts them
 * back in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using SyreVan.Threading;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>Photos from the data folder's pictures, and the camera's stand-in (the pictures of the data folder's Camera folder).</summary>
    public class PhotosTests
    {
        /// <summary>
        /// The pictures folder as the data store gives it. The tests below write into it and delete
        /// it.
        /// </summary>
        private static string Pictures => GridApp.DataStore.GetPath(ArchiveContentType.MyPictures);

        /// <summary>
        /// The casts fail unless the live cell at column 0, row 0 holds a photo. Only the file name
        /// is compared.
        /// </summary>
        private static string Shown(HeadlessGridWindow window) =>
            Path.GetFileName(((PhotoMediaViewModel)((MediaLiveCellViewModel)window.Viewer.Grid.Cells.Single(c => c.Column == 0 && c.Row == 0).Content).Media).ImagePath);

        private static void WritePicture(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Each file is eight fixed header bytes followed by the first character of its name,
            // so the files are short and differ by name.
            File.WriteAllBytes(path, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, (byte)Path.GetFileName(path)[0] });
        }

        private static void ClearPictures()
        {
            // Starts the fixture before GridApp.DataStore is used.
            _ = ProgramFixture.Root;
            if (Directory.Exists(Pictures))
                Directory.Delete(Pictures, true);
        }

        /// <summary>Waits for the viewer to show the photo (moving between photos runs beside the user's next activation).</summary>
        private static void AssertShows(HeadlessGridWindow window, string photo) =>
            Eventually(() => Shown(window) == photo, () => $"Shows {Shown(window)}, not {photo}");

        [Fact]
        public async Task ThePhotoViewerShowsThePicturesInTurnAndDeletesTheOneShown()
        {
            ClearPictures();
            // Three pictures whose names put them in the order apple, bee, cat.
            foreach (var name in new[] { "apple.png", "bee.png", "cat.png" })
                WritePicture(Path.Combine(Pictures, name));
            using var window = await OpenAsync("Photos",
                SpecialCell(0, 0, "LiveCell", "Photos"),
                Cell(1, 0, "Next", Command("Photos.Next")),
                Cell(2, 0, "Previous", Command("Photos.Previous")),
                Cell(3, 0, "Delete", Command("Photos.Delete")));
            // The viewer opens on the first picture, and this is checked without waiting.
            Assert.Equal("apple.png", Shown(window));

            window.Execute("Next");
            AssertShows(window, "bee.png");
            window.Execute("Previous");
            AssertShows(window, "apple.png");
            // Previous from the first picture wraps round to the last one, cat.png.
            window.Execute("Previous");
            AssertShows(window, "cat.png");

            window.Execute("Delete");
            // Delete removes the shown file from disk before Execute returns.
            Assert.False(File.Exists(Path.Combine(Pictures, "cat.png")));
            // Once cat.png, the last picture, is deleted, the viewer wraps to apple.png.
            AssertShows(window, "apple.png");
        }

        [Fact]
        public async Task AFolderWhoseNameHasADotOpensOnItsCellAndShowsItsPictures()
        {
            ClearPictures();
            // The folder name has a dot, which the test expects to be kept as part of the name and
            // not read as an extension.
            WritePicture(Path.Combine(Pictures, "Trip.2020", "dog.png"));
            using var window = await OpenAsync("PhotoFolders",
                SpecialCell(0, 0, "LiveCell", "Photos"),
                SpecialCell(1, 0, "AutoContent", "Photos"));

            // The folder's auto-content cell carries the full name Trip.2020, and running it shows
            // the folder's one picture.
            window.Execute("Trip.2020");
            AssertShows(window, "dog.png");
        }

        [Fact]
        public async Task TheCameraCellShowsTheCameraAndASnapshotIsKeptWithTheCameraPhotos()
        {
            ClearPictures();
            // Webcam.png matches the camera name chosen below.
            WritePicture(Path.Combine(ProgramFixture.Root.DataFolder, "Camera", "Webcam.png"));
            // Chosen and saved as the settings screen does (a settings screen closed unsaved reloads what was saved).
            GridApp.ComputerSettings.GeneralSettings.RearFacingCameraName = "Webcam";
            GridApp.SaveComputerSettings();
            try
            {
                await SnapAsync();
            }
            finally
            {
                // Clears and saves the camera choice again so later tests start without it.
                GridApp.ComputerSettings.GeneralSettings.RearFacingCameraName = null;
                GridApp.SaveComputerSettings();
            }
        }

        /// <summary>
        /// Kept as a separate method so its window is disposed before the settings are put back in
        /// the caller's finally.
        /// </summary>
        private static async Task SnapAsync()
        {
            using var window = await OpenAsync("Camera",
                SpecialCell(0, 0, "LiveCell", "Photos"),
                SpecialCell(1, 0, "LiveCell", "Camera"),
                Cell(2, 0, "Snap", Command("Photos.Snapshot")),
                Cell(3, 0, "Camera photos", Command("Photos.SnapshotsFolder")));

            window.Execute("Snap");
            // Snapshots are expected in a Camera folder inside the pictures folder, under the name
            // Snapshot.png.
            var snapshot = Path.Combine(Pictures, "Camera", "Snapshot.png");
            // Polled for up to ten seconds, because the snapshot is written after Execute returns.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(snapshot), TimeSpan.FromSeconds(10)));
            // The snapshot is kept on the UI thread: let it finish.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => { });
            // The snapshot must hold exactly the bytes of the camera's picture.
            Assert.Equal(File.ReadAllBytes(Path.Combine(ProgramFixture.Root.DataFolder, "Camera", "Webcam.png")), File.ReadAllBytes(snapshot));

            // The snapshots folder command opens that Camera folder in the viewer, and the viewer
            // then shows the snapshot.
            window.Execute("Camera photos");
            AssertShows(window, "Snapshot.png");
        }
    }
}
