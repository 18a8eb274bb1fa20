/*
 * Previews one message bank recording at a time on a background task, exposing whether playback is
 * active so a Listen/Stop button can bind to it. PlayRecording stores the chosen item and starts
 * PlayRecordingInternal on the thread pool, and requests that arrive while that task is still
 * running are dropped. PlayRecordingInternal creates a sound player from the voice settings'
 * devices. It plays either the item's in-memory stream or its MP3 entry from the archive folder,
 * then clears the shared player and item fields and raises IsListening again. IsListening is
 * derived from the player field, so it is true only while PlayRecordingInternal holds a player.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SyreVan.Annotations;
using SyreVan.CommonExtensions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Structs;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Text.MessageBanking;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class ListenAudioViewModel : ViewModelBase
    {
        /// <summary>
        /// The three delegates are called at play time, not in the constructor, so folder, default
        /// item and device settings are read fresh for each preview.
        /// </summary>
        private readonly Func<IArchiveFolder> _getAudioFolder;
        private readonly Func<RecordingStreamItem> _getAudio;
        private readonly Func<VoiceSettings> _getVoiceSettings;
        private Task _playingTask;
        private ISoundPlayer _soundPlayer;
        private RecordingStreamItem _recordingStreamItem;

        private static string _stopText => StringTranslator.T("_Stop", "Voice Window");
        private static string _listenText => StringTranslator.T("_Listen", "Voice Window");

        public ListenAudioViewModel(Func<IArchiveFolder> getAudioFolder, Func<RecordingStreamItem> getAudio, Func<VoiceSettings> getVoiceSettings)
        {
            _getAudio = getAudio;
            _getVoiceSettings = getVoiceSettings;
            _getAudioFolder = getAudioFolder;
        }

        /// <summary>
        /// Re-raised whenever IsListening changes, so the button caption flips between Stop and
        /// Listen.
        /// </summary>
        [DependsOn(nameof(IsListening))]
        public string ListenText
        {
            get
            {
                if (IsListening)
                {
                    return _stopText;
                }

                return _listenText;
            }
        }

        public bool IsListening
        {
            get => _soundPlayer != null;
            // Setting false only asks the current player to stop; the property turns false later,
            // when PlayRecordingInternal's finally block clears the player. Setting true plays
            // whatever the item delegate returns.
            set
            {
                if (!value)
                {
                    _soundPlayer?.StopSound();
                }
                else
                {
                    PlayRecording(_getAudio());
                }
            }
        }

        /// <summary>
        /// Compares by reference, so only the exact item instance passed to PlayRecording matches,
        /// not an equal copy.
        /// </summary>
        public bool IsListeningToRecording(RecordingStreamItem item) => ReferenceEquals(item, _recordingStreamItem);

        public void TogglePlayState(RecordingStreamItem recordingStreamItem)
        {
            if (IsListening)
            {
                IsListening = false;
            }
            else
            {
                PlayRecording(recordingStreamItem);
            }
        }

        private readonly object _playLock = new object();

        public void PlayRecording(RecordingStreamItem recordingStreamItem)
        {
            lock (_playLock)
            {
                // A play request made while the previous task is unfinished is silently ignored
                // rather than queued or restarted.
                if (_playingTask != null && !_playingTask.IsCompleted)
                {
                    // If we are already playing something, exit
                    return;
                }

                // Stored before the task starts because PlayRecordingInternal reads the item from
                // this field, not from a parameter.
                _recordingStreamItem = recordingStreamItem;

                _playingTask = Task.Run(() =>
                {
                    PlayRecordingInternal();
                });
            }
        }

        private void PlayRecordingInternal()
        {
            try
            {
                // Assigning the field inside the using makes IsListening true for exactly the
                // lifetime of this player.
                using (_soundPlayer = ServiceContainer.GlobalInstance.GetService<ISoundPlayerFactory>().Create(_getVoiceSettings().Devices))
                {
                    NotifyOfPropertyChange(nameof(IsListening));

                    // The player receives a factory rather than a stream, so the data is produced
                    // only when the player asks for it.
                    Func<Stream> getItemData = () =>
                    {
                        if (_recordingStreamItem.SoundStream != null)
                        {
                            // The player gets a private copy, so the item's own stream is never
                            // handed to it. CopyTo leaves the copy at its end, hence the rewind.
                            // Rewinding the source lets the next preview copy the whole stream
                            // again.
                            var copy = new MemoryStream();
                            _recordingStreamItem.SoundStream.CopyTo(copy);

                            // Ensure the position stays at the beginning, which it
                            // should be by default.
                            copy.Seek(0, SeekOrigin.Begin);
                            _recordingStreamItem.SoundStream.Seek(0, SeekOrigin.Begin);

                            return copy;
                        }

                        // Without an in-memory stream, the item's MP3 file name is looked up in
                        // the archive folder, and a missing entry fails as FileNotFoundException.
                        var mp3FileName = _recordingStreamItem.Item.Mp3FileName;

                        var entry = _getAudioFolder()
                                    .GetEntry(mp3FileName);

                        if (entry == null)
                        {
                            throw new FileNotFoundException();
                        }

                        return entry.Read();
                    };

                    _soundPlayer.PlaySoundAsync(getItemData,  _recordingStreamItem.Item.Mp3FileName, true);
                }
            }
            catch (Exception e)
            {
                // Errors, including a missing archive entry if raised here, are logged instead of
                // propagated, since this runs on a background task nobody awaits.
                Logger.Instance.Error($"Failed to preview message bank recording {_recordingStreamItem.Item.Mp3FileName} : {e}");
            }
            finally
            {
                // Runs on success or failure, so IsListening and IsListeningToRecording always
                // reset to false when playback ends.
                _soundPlayer = null;
                _recordingStreamItem = null;
                NotifyOfPropertyChange(nameof(IsListening));
            }
        }
    }
}
