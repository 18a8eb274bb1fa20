/*
 * Builds a small music library and a video folder in the program's data folder, then steps through
 * grids of auto-content, live and command cells as a user would. Auto-content cells fill in on the
 * UI thread after a listing command. Choose therefore polls until a visible, touch-activatable
 * cell with the caption has commands, lets the UI thread go idle, and only then runs it. Playback
 * is read through two live cells at fixed places: the media cell at column 0, row 3 gives what is
 * playing, and the play/pause cell at column 1, row 3 gives its picture. Track changes and
 * stopping are polled for, because they complete after Execute returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>Music from the music library's stand-in (the data folder's Music folder) and videos from the data folder's videos.</summary>
    public class MusicVideoTests
    {
        /// <summary>An MP3 file of ten seconds' silence (MPEG-1 layer III, 128 kbit/s, 44.1 kHz) with the tags.</summary>
        private static void WriteTrack(string path, string title, string artist, string album, string genre, uint track)
        {
            // Creates the artist and album folders that the path names.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The audio is one 417-byte array repeated 383 times, with its first three bytes set
            // and the rest zero. The tags are then written onto this file.
            var frame = new byte[417];
            frame[0] = 0xFF;
            frame[1] = 0xFB;
            frame[2] = 0x90;
            File.WriteAllBytes(path, Enumerable.Repeat(frame, 383).SelectMany(f => f).ToArray());
            // Track captions the test chooses, such as Blue Sky, come only from these tags,
            // because the file names are just numbers.
            using var file = TagLib.File.Create(path);
            file.Tag.Title = title;
            file.Tag.Performers = new[] { artist };
            file.Tag.Album = album;
            file.Tag.Genres = new[] { genre };
            file.Tag.Track = track;
            file.Save();
        }

        /// <summary>
        /// Captions of visible cells, with empty ones skipped. It is used only to describe the
        /// screen when a wait fails.
        /// </summary>
        private static string[] Captions(HeadlessGridWindow window) =>
            window.Viewer.Grid.Cells.Where(c => c.IsVisible).Select(c => c.Content.CaptionAndImageContent?.Caption).Where(c => !string.IsNullOrEmpty(c)).ToArray();

        /// <summary>Waits for the auto-content cells to show the item and to be ready to run it (they fill in on the UI thread) and activates its cell.</summary>
        private static void Choose(HeadlessGridWindow window, string caption)
        {
            // A cell that shows the caption may not yet be activatable or carry commands, so all
            // three conditions are waited for together.
            Eventually(() => window.Viewer.Grid.Cells.OfType<CellViewModel>().Any(c => c.IsVisible && c.Content.CaptionAndImageContent?.Caption == caption
                                                                                       && c.IsActivatable(AccessDeviceType.Touch) && c.GetCommands(null, null).Any()),
                       () => string.Join(", ", Captions(window)));
            // The cells change on the UI thread one by one: let it finish, as the user does before touching one.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => true, InvokePriority.Idle);
            window.Execute(caption);
        }

        /// <summary>The play/pause cell's picture: pause while something plays, play otherwise.</summary>
        private static string PlayPause(HeadlessGridWindow window) =>
            ((SyreVan.Symbols.LibrarySymbol)((PlayPauseImageContentViewModel)window.Viewer.Grid.Cells.Single(c => c.Column == 1 && c.Row == 3).Content.CaptionAndImageContent).Symbol).PictureReference;

        /// <summary>
        /// The live cell's current media. The callers use as-casts, because until the expected item
        /// plays it may be null or another media type.
        /// </summary>
        private static MediaItemViewModel Playing(HeadlessGridWindow window) =>
            ((MediaLiveCellViewModel)window.Viewer.Grid.Cells.Single(c => c.Column == 0 && c.Row == 3).Content).Media;

        [Fact]
        public async Task TheMusicLibraryIsBrowsedByAlbumAndItsTracksPlayInTurn()
        {
            // Starts the program fixture before its data folder is read.
            _ = ProgramFixture.Root;
            var music = Path.Combine(ProgramFixture.Root.DataFolder, "Music");
            // Album Weather gets tracks 1 and 2, and Water gets one track, so Next can move from
            // Blue Sky to Rain.
            WriteTrack(Path.Combine(music, "Ann", "Weather", "01.mp3"), "Blue Sky", "Ann", "Weather", "Pop", 1);
            WriteTrack(Path.Combine(music, "Ann", "Weather", "02.mp3"), "Rain", "Ann", "Weather", "Pop", 2);
            WriteTrack(Path.Combine(music, "Bob", "Water", "01.mp3"), "Sea", "Bob", "Water", "Jazz", 1);
            using var window = await OpenAsync("Music",
                SpecialCell(0, 0, "AutoContent", "MusicVideo"),
                SpecialCell(1, 0, "AutoContent", "MusicVideo"),
                SpecialCell(2, 0, "AutoContent", "MusicVideo"),
                Cell(0, 1, "Albums", Command("MusicVideo.ListAlbums")),
                Cell(1, 1, "Next track", Command("MusicVideo.Next")),
                Cell(2, 1, "Play or pause", Command("MusicVideo.Play", "action=Toggle")),
                Cell(3, 1, "Stop", Command("MusicVideo.Stop")),
                SpecialCell(0, 3, "LiveCell", "MusicVideo"),
                SpecialCell(1, 3, "LiveCell", "MusicVideo.PlayPause"));

            // Lists the albums into the three auto-content cells in row 0.
            window.Execute("Albums");
            Choose(window, "Weather");
            // Choosing a track starts it playing.
            Choose(window, "Blue Sky");
            Eventually(() => (Playing(window) as AudioTrackMediaViewModel)?.TrackText == "Blue Sky");
            // While a track plays, the play/pause cell shows the pause picture.
            Assert.Equal("[GRID3X]pause.wmf", PlayPause(window));

            window.Execute("Next track");
            // Next moves on to track 2 of the same album.
            Eventually(() => (Playing(window) as AudioTrackMediaViewModel)?.TrackText == "Rain");

            // The toggle shows at once: the picture has changed before Execute returns, so no
            // polling is needed.
            window.Execute("Play or pause");
            Assert.Equal("[GRID3X]play.wmf", PlayPause(window));
            window.Execute("Play or pause");
            Assert.Equal("[GRID3X]pause.wmf", PlayPause(window));
            window.Execute("Stop");
            // Stop completes later, so the play picture is polled for.
            Eventually(() => PlayPause(window) == "[GRID3X]play.wmf");
        }
    
        [Fact]
        public async Task TheVideosAreListedAndAChosenVideoPlaysUntilStopped()
        {
            _ = ProgramFixture.Root;
            // The videos folder comes from the data store and is created if missing.
            var videos = GridApp.DataStore.GetPath(ArchiveContentType.MyVideos);
            Directory.CreateDirectory(videos);
            // Sixty-four zero bytes are enough for the file to be listed and chosen. The check
            // below compares only the path being played.
            File.WriteAllBytes(Path.Combine(videos, "Holiday.mp4"), new byte[64]);
            using var window = await OpenAsync("Videos",
                SpecialCell(0, 0, "AutoContent", "MusicVideo"),
                SpecialCell(1, 0, "AutoContent", "MusicVideo"),
                Cell(0, 1, "Videos", Command("MusicVideo.ListVideos")),
                Cell(3, 1, "Stop", Command("MusicVideo.Stop")),
                SpecialCell(0, 3, "LiveCell", "MusicVideo"),
                SpecialCell(1, 3, "LiveCell", "MusicVideo.PlayPause"));

            window.Execute("Videos");
            // The video is listed under its file name without the extension.
            Choose(window, "Holiday");
            Eventually(() => (Playing(window) as VideoMediaViewModel)?.VideoPath == Path.Combine(videos, "Holiday.mp4"));
            Assert.Equal("[GRID3X]pause.wmf", PlayPause(window));

            window.Execute("Stop");
            Eventually(() => PlayPause(window) == "[GRID3X]play.wmf");
        }
    }
}
