/*
 * Lists recorded sounds kept as .mp3 entries in the recordings archive folder, records new ones
 * and lets the user rename or delete them. The record command toggles recording through
 * SetIsRecordingAsync, which either starts the recorder or stops it, saves the take under a free
 * name and adds it to Items. While recording, the parent window's tabs are disabled and CanPlay
 * and CanDelete are false. Renames go through RenamingFunction, and closing the window
 * mid-recording asks before discarding the take.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Utterances;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public class RecordingSoundTabViewModel : SoundTabViewModelBase
	{
        #region fields

        private readonly IArchiveFolder _recordingsArchive;
        private readonly ISoundRecorder _soundRecorder;
        private readonly SoundBrowserWindowViewModelBase _parent;

        private static readonly string _groupName = StringTranslator.T("Recordings", "Sound Browser Window");
        /// <summary>
        /// Static, so every instance shares it and keeps counting across tabs; it only ever
        /// increases and supplies the number in generated recording names.
        /// </summary>
        private static int _counter = 1;
        private bool _isRecording = false;
        private ICommand _recordSoundCommand;
        private ICommand _deleteCommand;

        #endregion

        #region init

        public RecordingSoundTabViewModel(SoundBrowserWindowViewModelBase parent, SoundBrowserWindowButtonsViewModel additionalButtons)
            : base(parent, additionalButtons)
        {
            _parent = parent;

            _recordingsArchive = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.RecordingSound);
            _soundRecorder = ServiceProvider.CreateService<ISoundRecorder>();

            Search(true);
        }

		protected override void Search(CancellationToken cancellationToken)
		{
            // Only entries whose extension is exactly ".mp3" are listed; the comparison is
            // case-sensitive, so "Take.MP3" is skipped.
            foreach (IArchiveEntry entry in _recordingsArchive.GetEntries().Where(e => Path.GetExtension(e.Name) == ".mp3"))
            {
                AddNewSoundViewModel(CreateSoundFromFile(entry.Name), _groupName, false, RenamingFunction);
            }
        }

        /// <summary>
        /// Renames by copying: the new name always ends in .mp3 whatever extension was typed, so
        /// "Hello.wav" becomes "Hello.mp3". Returns null when an entry with that name already
        /// exists, leaving the original untouched; otherwise it returns the new entry.
        /// </summary>
        public IArchiveEntry RenamingFunction(string newName, IArchiveEntry soundFile)
        {
            newName = Path.GetFileNameWithoutExtension(newName) + ".mp3";
            if (_recordingsArchive.GetEntry(newName) != null)
            {
                return null;
            }

            // The copy is written before the old entry is deleted, so the old entry is removed
            // only after the new one exists.
            using (Stream stream = soundFile.Read())
                _recordingsArchive.WriteEntry(stream, newName);

            var newEntry = _recordingsArchive.GetEntry(newName);
            _recordingsArchive.GetEntry(soundFile.FullName).Delete();

            return newEntry;
        }

        #endregion

        #region properties

        public override string Name => StringTranslator.T("Recordings", "Sound Browser Window");

        [DependsOn(nameof(IsRecording))]
        public string RecordButtonText => IsRecording ? StringTranslator.T("Stop", "Sound Browser Window") : StringTranslator.T("Record", "Sound Browser Window");

        public string DeleteButtonText => StringTranslator.T("Delete", "Grid Editor Shortcuts");

        public bool IsRecording
		{
			get { return _isRecording; }
            // Blocks until the asynchronous start or stop has finished.
            set { SetIsRecordingAsync(value).Wait(); }
        }

        async Task SetIsRecordingAsync(bool value)
        {
            // Setting the current value does nothing, so the recorder is never started twice or
            // stopped while idle.
            if (_isRecording == value) return;

            if (value)
                await StartRecordingAsync();
            else
                await StopRecordingAsync();

            // Reads _isRecording after the await, so if the recorder failed to start the tabs stay
            // enabled.
            _parent.Tabs.IsEnabled = !_isRecording;
            NotifyOfPropertyChange(nameof(IsRecording));
            SelectedItem = SelectedItem;
        }

        async Task StartRecordingAsync()
        {
            // Sets the buttons' IsPlaying to false, stopping any playing sound before recording
            // begins.
            _parent.SelectedTabChanged();
            // Takes the recorder's own result, so a failed start leaves the tab not recording.
            _isRecording = await _soundRecorder.StartRecordingAsync();
        }

        async Task StopRecordingAsync()
        {
            FileData mp3 = await _soundRecorder.StopRecordingAsync();
            // A null result saves nothing, but the recorder's take is still deleted and the state
            // reset below.
            if (!(mp3 is null))
            {
                string fileName = StringTranslator.T("Recording 1", "Sound Browser Window");
                // Picks the first name not in Items. Example with "Recording 1" and "Recording 2"
                // listed and _counter at 1: the loop yields "Recording 1" again (counter 2), then
                // "Recording 2" (counter 3), then the free "Recording 3".
                while (SoundExists(fileName))
                {
                    fileName = StringTranslator.T("Recording ", "Sound Browser Window") + _counter++;
                }

                // Only on Silverlight is the user asked for a name, with the generated one offered
                // as the default.
                if (PlatformUtility.PlatformType == PlatformType.Silverlight)
                {
                    fileName = await PromptForRecordingNameAsync(fileName);
                }

                string fileNameWithExtn = fileName + ".mp3";
                using (Stream stream = mp3.GetStream())
                    _recordingsArchive.WriteEntry(stream, fileNameWithExtn);

                AddNewSoundViewModel(CreateSoundFromFile(fileNameWithExtn), _groupName, true, RenamingFunction);
            }
                
            // Runs whether or not a file was saved, discarding the recorder's own copy of the
            // take.
            _soundRecorder.DeleteRecording();
            _isRecording = false;
        }

        /// <summary>
        /// Keeps asking until the user keeps the suggested name or enters one not already in Items,
        /// warning after each clash; the first element of the pair returned by the text box is
        /// ignored.
        /// </summary>
        public async Task<string> PromptForRecordingNameAsync(string initialName)
        {
            while (true)
            {
                string username = initialName;
                (_, username) = await MessageBoxUtility.ShowTextBoxAsync(StringTranslator.T("Enter a name for this recording", "Sound Browser Window"), StringTranslator.T("Recording", "Sound Browser Window"), username);

                if (username == initialName || !SoundExists(username))
                {
                    return username;
                }

                await MessageBoxUtility.ShowAsync(StringTranslator.T("There is already a recording with this name. Please enter a different name.", "Sound Browser Window"), StringTranslator.T("Recording", "Sound Browser Window"));
            }
        }

        SoundArchiveEntry CreateSoundFromFile(string fileName)
        {
            var archiveEntry = _recordingsArchive.GetEntry(Path.GetFileName(fileName));
            return new SoundArchiveEntry(archiveEntry, null);
        }

        /// <summary>
        /// Linear scan comparing each item's SearchResult.Name exactly with the given name; every
        /// item in Items must be a SoundSearchResultViewModel or the cast throws.
        /// </summary>
        public bool SoundExists(string filename)
        {
            foreach (var sound in Items)
            {
                if (((SoundSearchResultViewModel)sound).SearchResult.Name == filename)
                {
                    return true;
                }
            }
            return false;
        }

        public ICommand RecordSoundCommand => _recordSoundCommand ?? (_recordSoundCommand = new RelayCommand(async () => await SetIsRecordingAsync(!IsRecording)));

        public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new RelayCommand(o =>
        {
            if (!(SelectedItem is SoundSearchResultViewModel item)) return;

            // Removes the item, then selects whatever now sits at its old position, or the new
            // last item. Example: deleting index 2 of 3 leaves Count 2, so Min(1, 2) selects index
            // 1; deleting the only item gives Min(-1, 0) = -1 and clears the selection.
            int index = Items.IndexOf(item);
            Items.Remove(item);
            index = System.Math.Min(Items.Count - 1, index);
            SelectedItem = index >= 0 ? Items[index] : null;

            // The entry is looked up again by full name and deleted only if it is still present.
            var archiveEntry = _recordingsArchive.GetEntry(item.SearchResult.ArchiveEntry.FullName);
            if (archiveEntry != null)
                archiveEntry.Delete();
        }));

        [DependsOn(nameof(IsRecording), nameof(SelectedItem))]
        public bool CanDelete => !IsRecording && SelectedItem != null;

        [DependsOn(nameof(IsRecording), nameof(SelectedItem))]
        public override bool CanPlay => base.CanPlay && !IsRecording;

        #endregion

        #region methods

        /// <summary>
        /// While recording, answering No keeps the window open by returning false; Yes stops the
        /// recorder, discards the take and allows the close. Otherwise the decision is left to
        /// SoundRecordingUtility.
        /// </summary>
        public override async Task<bool> RequestCloseWindow()
        {
            if (IsRecording)
            {
                PlatformMessageBoxResult loseChanges = await MessageBoxUtility.ShowAsync(SoundRecordingUtility.LoseUnsavedRecordingMessage, null, PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No);
                if (PlatformMessageBoxResult.No == loseChanges)
                {
                    return false;
                }

                await _soundRecorder.StopRecordingAsync();
                _soundRecorder.DeleteRecording();
                _isRecording = false;
                return true;
            }

            return await SoundRecordingUtility.DeleteUnsavedRecordingAsync(_soundRecorder);
        }

        #endregion
    }
}
