/*
 * Drives the "Add message" tab, where a user either imports audio files or records a new message
 * with the microphone. Recording is toggled through SetIsRecordingAsync: starting asks the
 * recorder and disables import. Stopping collects the recorded file, saves it under a new
 * "Recording N" name and opens a details page for it. Stopping also deletes the recorder's working
 * data and re-enables import. Closing the window while recording cancels the recording without
 * saving it.
 */
using System;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Text.MessageBanking;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    // ReSharper disable once InconsistentNaming
    public class MessageBankRecordingBrowserViewModel : BrowserTabViewModelBase
    {
        private readonly MessageBankRecordingsViewModel _parent;
        /// <summary>
        /// Language-specific message bank folder for the selected language, registered with
        /// AddDisposable so it is released together with this view model.
        /// </summary>
        private readonly IArchiveFolder _recordingsFolder;
        private readonly ISoundRecorder _soundRecorder;

        /// <summary>
        /// Numbers generated recording names, and it keeps increasing across recordings made in
        /// this tab.
        /// </summary>
        private int _counter;

        public override bool IsOKVisible => false;

        public override string Name => StringTranslator.T("Add message", "Message Banking");

        public string SuggestionsTitle => StringTranslator.T("About", "Message Banking");

        /// <summary>
        /// Builds a new array of translated strings on every read.
        /// </summary>
        public string[] Suggestions => new[]
        {
            StringTranslator.T("The idea of message banking is to capture phrases that reflect your personality and that are important to say in your own manner, with your own voice.", "Message Banking"),
            StringTranslator.T("For example, the way that you greet loved ones or the first thing you say in the morning.", "Message Banking"),
            StringTranslator.T("To get started, you could record a greeting: \"My name is...\".", "Message Banking")
        };

        public MessageBankRecordingBrowserViewModel(BrowserWindowViewModelBase window, MessageBankRecordingsViewModel parent) : base(window)
        {
            _parent = parent;
            var selectedLanguageName = _parent.Parent.Languages.SelectedLanguage;
            _recordingsFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.MessageBank, GridApp.User, selectedLanguageName);
            AddDisposable(_recordingsFolder);

            _soundRecorder = ServiceProvider.CreateService<ISoundRecorder>();
        }

        #region Import

        public string ImportDescription => StringTranslator.T("Import a message bank or audio file.", "Message Banking");

        public string ImportLabel => StringTranslator.T("Browse", "General");

        RelayCommand _importMessageBankCommand;
        /// <summary>
        /// Created once on first access. The command parameter is passed as the browser's start
        /// argument, and the last browse argument is true.
        /// </summary>
        public RelayCommand ImportMessageBankCommand =>
            _importMessageBankCommand ?? (_importMessageBankCommand = new RelayCommand(async start =>
            {
                var files = await ServiceContainer.GlobalInstance.GetService<IMediaFileBrowser>().BrowseForFile(ExternalFileType.MessageBankExternalSound, start, Window, true);

                // Cancelling the browser returns no files, and then the window stays open and
                // nothing is imported.
                if (files.Count == 0)
                {
                    return;
                }

                // The window is closed before the import is handed to the parent view model.
                await Window.RequestCloseWindow(new DummySearchResultViewModel());

                await _parent.ImportMessageBankFile(files);
            }));

        #endregion

        #region Record

        public string RecordDescription => StringTranslator.T("Record a message using your microphone.", "Message Banking");

        private RelayCommand _recordCommand;
        /// <summary>
        /// Each invocation flips the state: the first starts recording, the next stops and saves
        /// it.
        /// </summary>
        public RelayCommand RecordCommand =>
            _recordCommand ?? (_recordCommand = new RelayCommand(async () =>
            {
                await SetIsRecordingAsync(!IsRecording);

            }));

        [DependsOn(nameof(IsRecording))]
        public string RecordButtonText => IsRecording
            ? StringTranslator.T("Stop", "Sound Browser Window")
            : StringTranslator.T("Record", "Sound Browser Window");

        [DependsOn(nameof(IsRecording))]
        public string RecordButtonTextLong => IsRecording
            ? CasingHelper.GetOperatingSystemCase(StringTranslator.T("Stop recording", "Sound Browser Window"))
            : CasingHelper.GetOperatingSystemCase(StringTranslator.T("Start recording", "Sound Browser Window"));

        private bool _isRecording;

        /// <summary>
        /// The setter blocks on the async start/stop via Wait, so the caller waits for the recorder
        /// and any message box.
        /// </summary>
        public bool IsRecording
        {
            get => _isRecording;
            set
            {
                SetIsRecordingAsync(value).Wait();
            }
        }

        private async Task SetIsRecordingAsync(bool value)
        {
            // Setting the current value again is a no-op, so repeated stop requests do not save a
            // second file.
            if (_isRecording == value)
            {
                return;
            }

            if (value)
            {
                // start
                await StartRecordingAsync();
            }
            else
            {
                // stop
                await StopRecordingAsync();
            }

            // Raised after either path, which also refreshes both button captions through their
            // DependsOn attributes; on a failed start, the flag stays false.
            NotifyOfPropertyChange(nameof(IsRecording));
        }

        private async Task StartRecordingAsync()
        {
            // The flag takes the recorder's own success result, so a failed start leaves the tab
            // in the not-recording state.
            _isRecording = await _soundRecorder.StartRecordingAsync();

            if (!_isRecording)
            {
                //If failed to start recording
                await MessageBoxUtility.ShowAsync(MessageBankingPlugIn.StartRecordingFailedMessage);
            }
            else
            {
                // if we successfully started recording, disable the import button
                ImportMessageBankCommand.IsEnabled = false;
            }
        }

        /// <summary>
        /// With cancelRecording true, the recorder is still stopped and cleaned up, but nothing is
        /// saved and no page opens; a null recording is handled the same way.
        /// </summary>
        private async Task StopRecordingAsync(bool cancelRecording = false)
        {
            FileData recording = await _soundRecorder.StopRecordingAsync(cancelRecording);

            if (!cancelRecording && recording != null)
            {
                string fileName = null;

                // Tries translated names until one is free in the parent's cached repository for
                // the selected language. Example: with _counter at 0 and "Recording 1.mp3" already
                // present, the loop produces "Recording 1", rejects it, then settles on "Recording
                // 2".
                while (fileName == null || _parent.CachedRepository.GetCachedRepository(_parent.Parent.Languages.SelectedLanguage).ContainsKey(fileName + ".mp3"))
                {
                    fileName = string.Format(StringTranslator.T("Recording {0}", "Sound Browser Window"), ++_counter);
                }

                string mp3FileName = fileName + ".mp3";

                // The MP3 goes into the MessageBank archive collection folder obtained without a
                // language, not into _recordingsFolder; the folder and stream are disposed right
                // after the write.
                using(var recordingsArchiveFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.MessageBank))
                using (var stream = recording.GetStream())
                {
                    recordingsArchiveFolder.WriteEntry(stream, mp3FileName);
                }

                var messageBankItem = new RecordingItem(fileName, mp3FileName, null);

                // Opens a details page for the new item marked as coming from the temporary folder
                // source; the page is registered for disposal with this tab.
                GoToPage(AddDisposable(new MessageDetailsViewModel(Window, new MessageBanking.RecordingStreamItem(messageBankItem, null), _parent, this, FolderSource.Temp, true)));
            }

            // Runs whether or not anything was saved, so the recorder's data is discarded after
            // every stop.
            _soundRecorder.DeleteRecording();
            _isRecording = false;

            // Re-Enable the import button if it was disabled
            ImportMessageBankCommand.IsEnabled = true;
        }

        public override async Task<bool> RequestCloseWindow()
        {
            if (_isRecording)
            {
                // We don't have time to wait for the user response
                await StopRecordingAsync(true);

                // Needed because StopRecordingAsync clears the flag without raising the change
                // itself.
                NotifyOfPropertyChange(nameof(IsRecording));
            }

            return await base.RequestCloseWindow();
        }

        #endregion
    }
}
