/*
 * Speaks text through a speech engine on a background queue worker, mixing synthesized speech with
 * prerecorded message-bank clips, optionally sending the utterance to an off-hook phone line and
 * reporting spoken word positions on the UI thread. Speak builds a SpeechRequest and enqueues it,
 * and the worker started in the constructor runs ExecuteSpeakTask for each request it takes. Every
 * live request stays registered in _speechRequests until it is disposed. StopSpeaking disposes all
 * of them, which cancels their tokens and releases callers blocked in Speak. Public and private
 * voices keep separate volume, speed, pitch and mute settings, and _speakingVoice records the
 * voice last used so that mute changes can re-apply its volume.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;
using SyreVan.Text.MessageBanking;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
    public partial class SpeechService : DisposableBase, ISpeechService
    {
        public IEnumerable<SpeechVoiceInfo> Voices => _speechEngine.Voices;

        public IEnumerable<string> Devices => _speechEngine.Devices;

        /// <summary>
        /// Subscriptions pass straight through to the engine, so the engine holds the handlers.
        /// </summary>
        public event EventHandler DevicesChanged
        {
            add => _speechEngine.DevicesChanged += value;
            remove => _speechEngine.DevicesChanged -= value;
        }

        private bool _publicMute;
        public bool PublicMute
        {
            get => _publicMute;
            set
            {
                _publicMute = value;
                // With false, SetSpeechVolume re-applies the public volume whenever any voice has
                // been spoken, even if that voice was private.
                SetSpeechVolume(false);
            }
        }

        private bool _privateMute;
        public bool PrivateMute
        {
            get => _privateMute;
            set
            {
                _privateMute = value;
                // Takes effect only when the voice last spoken is a PrivateVoiceSettings;
                // otherwise SetSpeechVolume returns without a change.
                SetSpeechVolume(true);
            }
        }

        public int PublicVolume { get; set; }
        public int PrivateVolume { get; set; }
        /// <summary>
        /// Speed and pitch are read once at the start of each request, so changes apply from the
        /// next request. PublicVolume is also used as the session volume for recorded clips.
        /// </summary>
        public int PublicSpeed { get; set; }
        public int PrivateSpeed { get; set; }
        public int PublicPitch { get; set; }
        public int PrivatePitch { get; set; }

        private readonly ISpeechEngine _speechEngine;
        private readonly BlockingExecutionQueue<SpeechRequest> _speakingQueue;
        /// <summary>
        /// Set by the engine's SpeechStopped event. Together with _speechProgressEvent and the
        /// request's token handle it forms the WaitAny set in ExecuteSpeakTask, where its position
        /// at index 1 matters.
        /// </summary>
        private readonly AutoResetEvent _speechStoppedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set on every word position report, which restarts the silence timeout in the wait loop.
        /// </summary>
        private readonly AutoResetEvent _speechProgressEvent = new AutoResetEvent(false);
        /// <summary>
        /// Shared with SpeechRequest, which adds itself on construction and removes itself on
        /// dispose. Every access locks on the list itself.
        /// </summary>
        private readonly List<SpeechRequest> _speechRequests = new List<SpeechRequest>();
        private readonly IDeviceVolumeMonitor _deviceVolumeMonitor;
        private readonly IGridTelemetryService _telemetryService;
        private readonly IPlatformSettings _platformSettings;

        /// <summary>
        /// Optional. When it is null, a private request with no language keeps a null language.
        /// </summary>
        private readonly Func<IUserLanguage> _getUILanguage;


        public SpeechService(ISpeechEngine speechEngine, IDeviceVolumeMonitor deviceVolumeMonitor, IGridTelemetryService gridTelemetryService,
            IPlatformSettings platformSettings, Func<IUserLanguage> getUILanguage = null)
        {
            _speechEngine = speechEngine;
            _deviceVolumeMonitor = deviceVolumeMonitor;
            // Registered for disposal with the service so the queue is torn down with it.
            _speakingQueue = AddDisposable(new BlockingExecutionQueue<SpeechRequest>());
            _telemetryService = gridTelemetryService;
            _platformSettings = platformSettings;
            _getUILanguage = getUILanguage;

            // Both subscriptions are registered as disposables so they are unhooked when the
            // service is disposed.
            AddDisposableEventHandler<EventHandler<SpeechRequest>>(h => _speakingQueue.Execute += h, h => _speakingQueue.Execute -= h, ExecuteSpeakTask);
            AddDisposableEventHandler(x => _speechEngine.SpeechStopped += x, x => _speechEngine.SpeechStopped -= x,
                (s, e) => _speechStoppedEvent.Set());

            // Starts the queue's worker loop on the thread pool, so speech never runs on the
            // thread that calls Speak.
            Task.Run(() => _speakingQueue.DoWork());
        }



        /// <summary>
        /// Holds one utterance and its cancellation. Its own token source is linked with the
        /// caller's token, so either the caller or disposal (from StopSpeaking or the end of
        /// ExecuteSpeakTask) cancels it.
        /// </summary>
        sealed class SpeechRequest : DisposableBase
        {
            private readonly CancellationTokenSource _cancellationTokenSource;
            private readonly CancellationTokenSource _linkedCancellationTokenSource;

            public SpeechRequest(List<SpeechRequest> speechRequests, CancellationToken cancellationToken)
            {
                _cancellationTokenSource = AddDisposable(new CancellationTokenSource());
                _linkedCancellationTokenSource =AddDisposable(CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token, cancellationToken));
                lock (speechRequests)
                {
                    speechRequests.Add(this);
                }

                AddDisposeAction(() =>
                {
                    lock (speechRequests)
                    {
                        speechRequests.Remove(this);
                    }
                    // Cancelling after removal makes a running ExecuteSpeakTask see the token as
                    // cancelled, which also triggers the StopSound registration on the sound
                    // player.
                    _cancellationTokenSource.Cancel();
                    // Releases a blocked Speak call even when the request is stopped before the
                    // worker reaches it.
                    WaitEvent?.Set();
                    // Dropping the callback stops further word reports from reaching the caller
                    // once the request has ended.
                    WordStartIndexChangedCallback = null;
                });
            }

            public CancellationToken CancellationToken => _linkedCancellationTokenSource.Token;

            public string Text;
            public IUserLanguage Language;
            public Action<int?, int?> WordStartIndexChangedCallback;
            public bool UsePrivateVoice;
            public bool UsePronunciationDictionary;
            public bool IsSpeakAsYouType { get; set; }
            public bool IsPreview { get; set; }

            /// <summary>
            /// Null unless the caller asked Speak to block.
            /// </summary>
            public ManualResetEventSlim WaitEvent;
        }

        public void Speak(string text, IUserLanguage language, Action<int?, int?> wordStartIndexChangedCallback = null,
            bool usePrivateVoice = false, bool usePronunciationDictionary = true, bool blockUntilSpeechStopped = false, CancellationToken cancellationToken = default, bool isSpeakAsYouType = false, bool isPreview = false)
        {
            // Blocking waits on the request's event, so this is rejected on the main thread.
            if (blockUntilSpeechStopped && _platformSettings.IsMainThread())
            {
                throw new InvalidOperationException($"If {nameof(blockUntilSpeechStopped)} == true, {nameof(Speak)}(...) must be called from a background thread.");
            }

            lock (_speechRequests)
            {
                // A private request is dropped while any public request is queued or speaking, so
                // private speech never interrupts public speech. A public request always passes
                // this check. A dropped blocking call returns at once.
                if (_speechRequests.Any(r => !r.UsePrivateVoice) && usePrivateVoice)
                {
                    return;
                }
            }

            // Runs after the check above, so a new public request cancels everything pending,
            // including private speech.
            StopSpeaking(); // all new speaking requests take priority

            if (usePrivateVoice)
            {
                if (language == null)
                {
                    // A private request without a language falls back to the UI language.
                    language = _getUILanguage?.Invoke();
                }

                // On a learning device the request is spoken with the public voice and public
                // settings, even though it passed the private-voice check above.
                if (_platformSettings.PlatformType == PlatformType.LearningDevice)
                {
                    usePrivateVoice = false;
                }
            }

            var waitEvent = blockUntilSpeechStopped ? new ManualResetEventSlim() : null;

            QueueSpeaking(text, language, wordStartIndexChangedCallback, usePrivateVoice, usePronunciationDictionary, isSpeakAsYouType, waitEvent, cancellationToken, isPreview);

            if (blockUntilSpeechStopped)
            {
                // Returns when the request is disposed after it finishes or is stopped. Throws
                // OperationCanceledException if the caller's token is cancelled first.
                waitEvent.Wait(cancellationToken);
                waitEvent.Dispose();
            }
        }

        [ExposedForTesting(Description = "Allows us to spy on what is being put into the speaking queue rather than exposing the queue itself")]
        protected virtual void QueueSpeaking([NotNull] string text, [CanBeNull] IUserLanguage language,
            [CanBeNull] Action<int?, int?> wordStartIndexChangedCallback,
            bool usePrivateVoice, bool usePronunciationDictionary, bool isSpeakAsYouType, ManualResetEventSlim waitEvent, CancellationToken cancellationToken, bool isPreview = false)
        {
            // Constructing the request registers it in _speechRequests at once, before the worker
            // picks it up, so StopSpeaking and the private-voice check already see it.
            _speakingQueue.Enqueue(new SpeechRequest(_speechRequests, cancellationToken)
            {
                Text = text,
                Language = language,
                WordStartIndexChangedCallback = wordStartIndexChangedCallback,
                UsePrivateVoice = usePrivateVoice,
                UsePronunciationDictionary = usePronunciationDictionary,
                WaitEvent = waitEvent,
                IsSpeakAsYouType = isSpeakAsYouType,
                IsPreview = isPreview
            } );
        }

        /// <summary>
        /// Runs one request on the queue worker. The text is split into synthesized and recorded
        /// pieces and, for public speech, sent to an off-hook phone. Each piece is then played in
        /// order. chunkedSpeechOffset sums the lengths of the pieces already played, so positions
        /// within each piece map back to positions in the whole text. Once the first cancellation
        /// check passes, the finally block unhooks the word handler, clears highlighting, disposes
        /// the request and closes any opened archives.
        /// </summary>
        private void ExecuteSpeakTask(object sender, SpeechRequest speechRequest)
        {
            if (speechRequest.CancellationToken.IsCancellationRequested) return;

            var cancellationToken = speechRequest.CancellationToken;
            int chunkedSpeechOffset = 0;

            var zipFiles = new Dictionary<string, IArchiveFolder>();

            var wordStartIndexChangedCallback = speechRequest.WordStartIndexChangedCallback;
            // Null stays null because int? arithmetic is lifted. For example, after a 6-character
            // first piece, index 2 in the second piece becomes 8.
            var addOffset = new Func<int?, int?>(index => index + chunkedSpeechOffset);
            // Captures the local variable rather than its value, so reassigning
            // wordStartIndexChangedCallback below changes what later reports invoke.
            var wordIndexChanged = new Action<int?, int?>((start, end) =>
            {
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
                    () => wordStartIndexChangedCallback?.Invoke(addOffset(start), addOffset(end)));
            });

            void WordPositionChangedHandler(object s, WordPositionChangedEventArgs e)
            {
                _speechProgressEvent.Set();
                wordIndexChanged(e.WordStartIndex, null);
            }

            try
            {
                _speechEngine.WordPositionChanged += WordPositionChangedHandler;

                bool usePrivateVoice = speechRequest.UsePrivateVoice;
                int pitch = usePrivateVoice ? PrivatePitch : PublicPitch;
                int speed = usePrivateVoice ? PrivateSpeed : PublicSpeed;
                // Only public speech uses message-bank recordings, so private speech is always
                // synthesized. Language must be non-null here.
                var messageBankRepository = usePrivateVoice ? null : GridApp.GetUserMessageBankRepository(GridApp.Locales[speechRequest.Language.Language]);
                // Carriage returns are removed before splitting. Offsets therefore count
                // characters of the stripped text.
                var textRecordedItems = TextRecordingSplitter.Split(speechRequest.Text.Replace("\r", string.Empty), messageBankRepository).ToArray();



                // Set before SetSpeechVolume so the volume applies to this voice. The field keeps
                // this value after the request ends.
                _speakingVoice = usePrivateVoice ? speechRequest.Language.PrivateVoice : speechRequest.Language.PublicVoice;
                SetSpeechVolume(usePrivateVoice);

                if (GridApp.User != null)
                {
                    // The whole utterance is sent to the phone before any local playback starts.
                    if (GridApp.GridPhoneService.LineState == PhoneLineState.OffHook && !speechRequest.UsePrivateVoice)
                    {
                        SendSpeechToPhone(textRecordedItems, pitch, speed, zipFiles, speechRequest.Language);
                    }
                }

                using (ManualResetEventSlim playbackStoppedEvent = new ManualResetEventSlim())
                using (var soundPlayer = ServiceContainer.GlobalInstance.GetService<ISoundPlayerFactory>().Create(_speakingVoice.Devices))
                {
                    // Signalled when a clip finishes. PlaySoundFromArchiveEntry resets it before
                    // each clip.
                    soundPlayer.PlaybackStopped += (s, e) => playbackStoppedEvent.Set();

                    // register it on the service thread.. so it'll fire on that thread
                    if (!cancellationToken.TryRegister(() => soundPlayer.StopSound())) return;

                    foreach (var item in textRecordedItems)
                    {
                        // Returning here still runs the finally block, so a stop between pieces
                        // cleans up without any telemetry.
                        if (cancellationToken.IsCancellationRequested) return;

                        if (item.Recording == null)
                        {
                            string pronounceText = item.Text;
                            if (speechRequest.UsePronunciationDictionary)
                            {
                                // The engine reports indices into the pronounced text. While this
                                // piece speaks, the callback is replaced so those indices pass
                                // through AdjustWordStartIndex with the offset and position map
                                // before reaching the caller. It is replaced only when the caller
                                // supplied a callback.
                                pronounceText = PronunciationMapper.GetPronounciationString(pronounceText, speechRequest.Language, out var positionMap);

                                if (wordStartIndexChangedCallback != null)
                                {
                                    wordStartIndexChangedCallback = (index, end) =>
                                    {
                                        speechRequest.WordStartIndexChangedCallback?.Invoke(
                                            PronunciationMapper.AdjustWordStartIndex(index, chunkedSpeechOffset, positionMap), end);
                                    };
                                }
                            }

                            // Speak using software synth
                            int? requiredTime = _speechEngine.Speak(pronounceText, speed, pitch, _speakingVoice);
                            // A null time means no wait, and the loop moves straight to the next
                            // piece.
                            if (requiredTime != null)
                            {
                                // Clears signals left over from an earlier piece so they cannot
                                // end this wait early.
                                _speechProgressEvent.Reset();
                                _speechStoppedEvent.Reset();

                                int waitHandleIndex = 0;
                                try
                                {
                                    // WaitAny returns 0 for word progress, which loops with a
                                    // fresh timeout; 1 for engine stop; 2 for cancellation; or
                                    // WaitTimeout after requiredTime milliseconds with no
                                    // progress. For example, with 5000, every word restarts a
                                    // 5-second window, and 5 silent seconds end the wait.
                                    while (waitHandleIndex == 0)
                                    {
                                        if (cancellationToken.IsCancellationRequested) return;
                                        waitHandleIndex = WaitHandle.WaitAny(new [] { _speechProgressEvent, _speechStoppedEvent, cancellationToken.WaitHandle}, requiredTime.Value);
                                    }
                                }
                                catch (OperationCanceledException) {}
                                catch (ObjectDisposedException)
                                {
                                    Logger.Instance.Info("Speak cancellation token has been unexpectedly disposed");
                                }

                                // Timeout, cancellation or a caught exception (which leaves the
                                // index at 0) all stop the engine explicitly. Only the engine's
                                // own stop skips this.
                                if (waitHandleIndex != 1) // the speech stopped event
                                {
                                    _speechEngine.StopSpeaking();
                                }
                            }

                            // Restores the caller's callback so the next piece starts unmapped.
                            wordStartIndexChangedCallback = speechRequest.WordStartIndexChangedCallback; // restore original callback
                        }
                        else
                        {
                            // A recording whose entry cannot be found is skipped silently, but its
                            // text still advances the offset.
                            PlaySoundFromArchiveEntry(playbackStoppedEvent, soundPlayer, item, GetVoiceRecordingEntry(item.Recording, zipFiles, speechRequest.Language), wordIndexChanged, cancellationToken);
                        }

                        chunkedSpeechOffset += item.Text.Length;
                    }

                    // Public speech only. It is reached only when every piece has been processed.
                    if (!usePrivateVoice)
                    {
                        if (_speechEngine.TryGetTelemetryVoiceData(_speakingVoice, out var voiceData))
                        {
                            _telemetryService.AggregateSpeechEvent(voiceData, speechRequest.Text, speechRequest.IsSpeakAsYouType, textRecordedItems.Any(t => t.Recording != null));

                            // For speak as you type, this event is being bogged down by large numbers of individual characters typed
                            // and can overwhelm downstream telemetry database.  We are hiding this from telemetry.
                            // For preview voice, it shows a preview sentence, which is noise for us.
                            if (!speechRequest.IsSpeakAsYouType && !speechRequest.IsPreview)
                            {
                                _telemetryService.TrackUtteranceEvent(speechRequest.Text, voiceData.Language, GridApp.CurrentGridSet?.Name);
                            }
                        }
                    }
                }
            }
            finally
            {
                _speechEngine.WordPositionChanged -= WordPositionChangedHandler;
                // A null, null report clears the caller's word highlighting.
                wordIndexChanged(null, null);
                // Removes the request from _speechRequests and releases any blocked Speak call.
                speechRequest.Dispose();

                // Closes the zip archives opened for this request, including those opened for the
                // phone.
                foreach (var archiveFolder in zipFiles) archiveFolder.Value.Dispose();
            }
        }

        /// <summary>
        /// Builds one voice-data container in the phone's format. Synthesized pieces are rendered
        /// to WAV at that sample rate, bit depth and channel count, recorded pieces are added as
        /// raw bytes flagged true, and then everything is sent at once. Returns without sending
        /// when there is no container or no format.
        /// </summary>
        private void SendSpeechToPhone(IEnumerable<TextRecordingItem> textRecordedItems, int pitch, int speed, Dictionary<string, IArchiveFolder> zipFiles, IUserLanguage language)
        {
            IGridPhoneVoiceData gridPhoneVoiceData = GridApp.GridPhoneService.CreateVoiceDataContainer();

            if (gridPhoneVoiceData == null || !gridPhoneVoiceData.GetFormat(out var sampleRate, out var bitsPerSample, out var channels))
            {
                return;
            }

            foreach (var item in textRecordedItems)
            {
                if (item.Recording == null)
                {
                    // Speak using software synth
                    var wavData = _speechEngine.CreateWav(item.Text, sampleRate, bitsPerSample, channels, pitch, speed, _speakingVoice);
                    gridPhoneVoiceData.AddVoiceData(wavData, false);
                }
                else
                {
                    // Read sound from archive
                    using (var stream = GetVoiceRecordingEntry(item.Recording, zipFiles, language).Read())
                    {
                        gridPhoneVoiceData.AddVoiceData(stream.ToBytes(), true);
                    }
                }
            }

            GridApp.GridPhoneService.SendVoiceData(gridPhoneVoiceData);
        }


        /// <summary>
        /// Plays one recorded clip and blocks until playback stops. Cancellation during the wait
        /// throws OperationCanceledException out through ExecuteSpeakTask.
        /// </summary>
        private void PlaySoundFromArchiveEntry(ManualResetEventSlim playbackStoppedEvent, ISoundPlayer soundPlayer, TextRecordingItem item, IArchiveEntry entry, Action<int?, int?> wordIndexChanged, CancellationToken cancellationToken)
        {
            // A missing entry plays nothing and reports no word position.
            if (entry == null) return;

            using (var stream = entry.Read())
            {
                // The whole clip is highlighted as one word, from 0 to its trimmed length minus
                // one. For example, "Good morning " gives (0, 11) before the offset is added.
                wordIndexChanged(0, item.Text.TrimEnd().Length - 1);

                playbackStoppedEvent.Reset();
                // A missing session volume is recorded, and later restored, as 0.
                int deviceVolume = _deviceVolumeMonitor.SessionVolume ?? 0;
                try
                {
                    // The session volume is raised to PublicVolume for the clip only. The finally
                    // block restores it even on cancellation.
                    _deviceVolumeMonitor.SessionVolume = PublicVolume;
                    // The factory returns the already-open stream, which the enclosing using
                    // disposes after the wait ends.
                    soundPlayer.PlaySoundAsync(() => stream, entry.FullName);
                    if (cancellationToken.IsCancellationRequested) return;
                    playbackStoppedEvent.Wait(cancellationToken);
                }
                finally
                {
                    _deviceVolumeMonitor.SessionVolume = deviceVolume;
                }
            }
        }

        /// <summary>
        /// Disposes every queued and speaking request, which cancels them and releases blocked
        /// callers, then cuts off the current engine utterance directly.
        /// </summary>
        public void StopSpeaking()
        {
            lock (_speechRequests)
            {
                // Iterates over a copy because each Dispose removes its request from the list
                // under this same lock, which the same thread can re-enter.
                foreach (var speechRequest in _speechRequests.ToList())
                {
                    speechRequest.Dispose();
                }

                _speechRequests.Clear();
            }

            _speechEngine.StopSpeaking();
        }

        /// <summary>
        /// Gives the public and private voices the id of the first voice GetSortedVoicesForLanguage
        /// returns for this language. Both become null when it returns no voice.
        /// </summary>
        public void SetDefaultVoice(UserLanguage language)
        {
            var settings = language.PrivateVoice;
            var publicSettings = language.PublicVoice;
            var speechVoiceInfo = GetSortedVoicesForLanguage(language.Language, true).FirstOrDefault();
            publicSettings.Id = speechVoiceInfo?.Id;
            var personalVoicename = speechVoiceInfo?.Id;
            settings.Id = personalVoicename;
        }

        public void RefreshLicences()
        {
            _speechEngine.RefreshLicences();
        }

        public void RefreshVoices()
        {
            _speechEngine.RefreshVoices();
        }

        /// <summary>
        /// With forPrivateVoice true, returns unless the voice last spoken is a
        /// PrivateVoiceSettings. With false, it applies the public mute and volume. A private voice
        /// set to the right channel only gets 0 as its first volume argument and the full volume as
        /// its second.
        /// </summary>
        private void SetSpeechVolume(bool forPrivateVoice)
        {
            if (_speakingVoice == null) return;

            var voice = forPrivateVoice ? _speakingVoice as PrivateVoiceSettings : null;

            if ((voice != null) != forPrivateVoice) return;

            int volume = voice != null ? (PrivateMute ? 0 : PrivateVolume) : (PublicMute ? 0 : PublicVolume);

            _speechEngine.SetSystemVolume(voice is { UseRightAudioChannelOnly: true } ? 0 : volume, volume);
        }

        /// <summary>
        /// Used by SetSpeechVolume. It is never cleared, so mute changes after speech ends still
        /// act on the last voice spoken.
        /// </summary>
        private IVoiceSettings _speakingVoice;


        /// <summary>
        /// Finds the archive entry for a recording. Unzipped recordings come straight from the
        /// language collection. For zipped ones, the directory part of Mp3FileName names a zip
        /// entry that is opened once per request and cached in zipFiles; for example,
        /// "Greetings/hello.mp3" opens "Greetings" and returns "hello.mp3" from it.
        /// </summary>
        private static IArchiveEntry GetVoiceRecordingEntry(RecordingItem recording, Dictionary<string, IArchiveFolder> zipFiles, IUserLanguage language)
        {
            using (var languagesCollection = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.LanguageCollection, GridApp.User, language.Language))
            {
                var folderName = Path.GetDirectoryName(recording.Mp3FileName);
                if (recording.IsInZip == false)
                {
                    return languagesCollection.GetEntry(recording.Mp3FileName);
                }

                if (!zipFiles.ContainsKey(folderName))
                {
                    var zipEntry = languagesCollection.GetEntry(folderName);
                    try
                    {
                        var encoding = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().GetLocalEncoding();
                        IContentEncrypter contentEncrypter = null;
                        if (recording.IsEncrypted)
                        {
                            // Encrypted recordings are read through the content encrypter. Others
                            // pass null.
                            contentEncrypter = ServiceContainer.GlobalInstance.GetService<IContentEncrypter>();
                        }
                        zipFiles.Add(folderName, new CompressedArchiveFolder(zipEntry.FullName, zipEntry.Read(), ArchiveMode.Read, false, contentEncrypter, encoding));
                    }
                    catch (InvalidDataException ex)
                    {
                        // An unreadable zip is logged and not cached, so this call returns null
                        // and a later call tries to open it again.
                        Logger.Instance.Warn($"Error opening zip file: {zipEntry.FullName} : {ex}");
                    }
                }

                return zipFiles.ContainsKey(folderName) ? zipFiles[folderName].GetEntry(Path.GetFileName(recording.Mp3FileName)) : null;
            }
        }
    }
}
