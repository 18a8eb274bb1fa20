/*
 * Tests the sound browser and the Play Sound command's recording buttons. A Microphone fake writes
 * a known byte pattern as an mp3 into a Microphone folder under the data folder, and
 * HeardByMicrophone checks whether given bytes equal any mp3 there. Each test uses its own pattern
 * (i, i*3 or i*7 over 600 bytes). This way a match shows that the recording came from this test's
 * microphone file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class SoundTests
    {
        /// <summary>What the computer's microphone hears while the test runs (the program's other tests share it: the file goes after).</summary>
        private sealed class Microphone : IDisposable
        {
            /// <summary>
            /// Only this file is deleted on dispose. The Microphone folder itself stays.
            /// </summary>
            private readonly string _file;

            public Microphone(byte[] heard)
            {
                // Creating a folder that already exists is harmless, so each test can build its
                // Microphone in turn.
                Folder = Directory.CreateDirectory(Path.Combine(ProgramFixture.Root.DataFolder, "Microphone")).FullName;
                _file = Path.Combine(Folder, "sound browser.mp3");
                File.WriteAllBytes(_file, heard);
            }

            public string Folder { get; }

            public void Dispose() => File.Delete(_file);
        }

        /// <summary>
        /// False for a null recording, and false unless some mp3 in the folder has exactly the same
        /// bytes.
        /// </summary>
        private static bool HeardByMicrophone(Microphone microphone, byte[] recording) =>
            recording != null && Directory.GetFiles(microphone.Folder, "*.mp3").Any(f => File.ReadAllBytes(f).SequenceEqual(recording));

        [Fact]
        public async Task ARecordingMadeInTheSoundBrowserIsKeptAndBecomesTheSoundTheCommandPlays()
        {
            // The cast to byte wraps, so the 600 bytes run 0 to 255, twice, then 0 to 87.
            using var microphone = new Microphone(Enumerable.Range(0, 600).Select(i => (byte)i).ToArray());
            var (window, parameters, sidebar) = await ProgramWindows.EditNewCommandAsync("Sound browser", new Command(PlaySoundCommandDefinition.Instance));
            using var _ = window;
            using var __ = sidebar;
            var sound = (SelectSoundFileCommandParametersViewModel)parameters;

            // Browse runs on a pool thread and is awaited only after OK, so the test can work the
            // browser while the command waits for it.
            var browsing = Task.Run(() => ProgramWindows.Button(sound, "Browse").Command.Execute(null));
            var browser = await ProgramWindows.WaitForAsync<SoundBrowserWindowViewModel>();
            var recordings = browser.Tabs.Items.OfType<RecordingSoundTabViewModel>().Single();
            browser.Tabs.SelectedTab = recordings;
            var before = recordings.Items.Count;
            // The same command starts the recording and then, when run again, stops it.
            recordings.RecordSoundCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => recordings.IsRecording, "no recording started");
            recordings.RecordSoundCommand.Execute(null);
            // A recording that is kept adds exactly one item and selects it.
            await ProgramWindows.WaitUntilAsync(() => recordings.Items.Count == before + 1 && recordings.SelectedItem != null, "the recording was not kept");
            var recording = (SoundSearchResultViewModel)recordings.SelectedItem;
            // The kept recording's stored bytes must be the microphone's bytes.
            using (var stream = recording.SearchResult.ArchiveEntry.Read())
            using (var kept = new MemoryStream())
            {
                stream.CopyTo(kept);
                Assert.True(HeardByMicrophone(microphone, kept.ToArray()));
            }

            browser.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(browser);
            await browsing;
            await ProgramWindows.WaitUntilAsync(() => sound.FileData != null, "the command has no sound");
            // After OK, the command's sound data has to be that same recording.
            Assert.True(HeardByMicrophone(microphone, sound.FileData.Data));
        }

        [Fact]
        public async Task TheCommandsRecordButtonRecordsStraightIntoTheCommand()
        {
            using var microphone = new Microphone(Enumerable.Range(0, 600).Select(i => (byte)(i * 3)).ToArray());
            var (window, parameters, sidebar) = await ProgramWindows.EditNewCommandAsync("Sound recorded", new Command(PlaySoundCommandDefinition.Instance));
            using var _ = window;
            using var __ = sidebar;
            var sound = (SelectSoundFileCommandParametersViewModel)parameters;

            ProgramWindows.Button(sound, "Record").Command.Execute(null);
            // While recording, the Record button's caption becomes Stop Recording. Until then the
            // command has no sound.
            await ProgramWindows.WaitUntilAsync(() => sound.Items.Any(i => (i.Editor as ButtonCommandParameterEditorViewModel)?.Caption == "Stop Recording"), "no recording started");
            Assert.Null(sound.FileData);
            ProgramWindows.Button(sound, "Stop Recording").Command.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => sound.FileData != null, "the command has no sound");
            Assert.True(HeardByMicrophone(microphone, sound.FileData.Data));
        }

        [Fact]
        public async Task ClosingTheSoundBrowserWhileRecordingAsksFirst()
        {
            var heard = Enumerable.Range(0, 600).Select(i => (byte)(i * 7)).ToArray();
            using var microphone = new Microphone(heard);
            // The browser is created and shown directly, without an editor. The shown task
            // completes only when the window closes.
            using var browser = ProgramWindows.Manager.CreateSoundBrowserWindowViewModel();
            var shown = ProgramWindows.Manager.ShowInlineTabsBrowserWindow(browser, null);
            var recordings = browser.Tabs.Items.OfType<RecordingSoundTabViewModel>().Single();
            browser.Tabs.SelectedTab = recordings;
            recordings.RecordSoundCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => recordings.IsRecording, "no recording started");

            // Closing while recording asks first. Answering No makes CloseAsync return false and
            // leaves the recording running.
            var closing = WindowManager.CloseAsync(browser);
            await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.No);
            Assert.False(await closing);
            Assert.True(recordings.IsRecording);

            closing = WindowManager.CloseAsync(browser);
            // Yes closes the window and stops the recording.
            await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.Yes);
            Assert.True(await closing);
            await shown;
            Assert.False(recordings.IsRecording);

            // The recording the user agreed to lose is not kept.
            using var kept = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.RecordingSound);
            Assert.DoesNotContain(kept.GetEntries(), entry =>
            {
                using var stream = entry.Read();
                using var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray().SequenceEqual(heard);
            });
        }
    }
}
