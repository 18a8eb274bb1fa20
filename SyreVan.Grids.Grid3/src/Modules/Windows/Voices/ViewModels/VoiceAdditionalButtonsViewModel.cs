/*
 * Plays a short preview of a voice. Installed voices speak a translated sample sentence through
 * the speech service. Downloadable voices stream a preview file from their preview URL through a
 * sound player. Setting IsListening to true starts a preview for the owner's selected voice, and
 * setting it to false cancels it. A non-null token source or sound player marks a running preview.
 * A one-slot semaphore serialises previews, and each background task releases it when it ends.
 */
using System;
using System.Net.Http;
using System.Threading;
using SyreVan.Logging;
using SyreVan.Translation;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.ViewModels.LanguageTools;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels
{
    public class VoiceAdditionalButtonsViewModel : AdditionalButtonsViewModelBase<VoiceTabViewModelBase>
    {
        private readonly UserLanguage _languageSettings;
        private readonly VoiceSettings _voiceSettings;
        private ISoundPlayer _soundPlayer;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Count of one: both preview paths wait on it before starting and release it in their
        /// finally blocks, so a second preview blocks its caller until the first task finishes.
        /// </summary>
        private readonly SemaphoreSlim _playingLock;

        public VoiceAdditionalButtonsViewModel(UserLanguage languageSettings, VoiceSettings voiceSettings, VoiceTabViewModelBase parent) : base(parent)
        {
            _languageSettings = languageSettings;
            _voiceSettings = voiceSettings;

            // On disposal any running preview is cancelled and the semaphore is disposed with the
            // view model.
            AddDisposeAction(CancelVoicePreview);
            AddDisposable(_playingLock = new SemaphoreSlim(1));
        }

        /// <summary>
        /// Re-raised whenever IsListening changes, so the button toggles between its Stop and
        /// Listen captions.
        /// </summary>
        [DependsOn(nameof(IsListening))]
        public string ListenText
        {
            get
            {
                return IsListening ? "_Stop".T("Voice Window", null, null)
                    : "_Listen".T("Voice Window", null, null);
            }
        }

        public bool IsListening
        {
            // A local preview sets the token source and a downloadable preview sets the sound
            // player, so either one being non-null means a preview is running.
            get { return _cancellationTokenSource != null || _soundPlayer != null; }
            set
            {
                // When set to true, a voice that can speak locally is preferred over a
                // downloadable preview, and nothing happens if neither flag is set or no voice is
                // selected.
                if (!value)
                {
                    CancelVoicePreview();
                }
                else if (Owner.SelectedVoiceResult != null)
                {
                    if (Owner.SelectedVoiceResult.CanSpeak)
                    {
                        PreviewLocalVoice(Owner.SelectedVoiceResult);
                    }
                    else if (Owner.SelectedVoiceResult.CanPreview)
                    {
                        PreviewDownloadableVoice(Owner.SelectedVoiceResult);
                    }
                }
            }
        }

        public void PreviewVoice(VoiceResultViewModel voiceViewModel)
        {
            // Stopping the current preview first lets its task finish and release the lock that
            // the new preview waits on.
            CancelVoicePreview();

            if (voiceViewModel.CanSpeak)
            {
                PreviewLocalVoice(voiceViewModel);
            }
            else if (voiceViewModel.CanPreview)
            {
                PreviewDownloadableVoice(voiceViewModel);
            }
        }

        private void PreviewLocalVoice(VoiceResultViewModel voiceViewModel)
        {
            _playingLock.Wait();
            _cancellationTokenSource = new CancellationTokenSource();
            NotifyOfPropertyChange(nameof(IsListening));
            voiceViewModel.IsPlayingPreview = true;

            var token = _cancellationTokenSource.Token;
            // The sample sentence is translated into the language bar's language, which is null
            // when there is no owner or language bar.
            string textToSpeak = "Imagination is more important than knowledge.".T("Voice Window", null,
                    Owner?.LanguageBar?.Language);

            Task.Run(() =>
            {
                try
                {
                    token.ThrowIfCancellationRequested();
                    var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
                    // The wrapper keeps the user's language, pronunciations and devices but swaps
                    // in the previewed voice's id as the public voice.
                    speechService.Speak(textToSpeak, new VoicePreviewUserLanguage(_languageSettings, voiceViewModel.Model.Id), null, false, true, true, token, false, true);
                }
                finally
                {
                    // Runs after normal completion, cancellation or failure, so IsListening
                    // returns to false and the semaphore is freed for the next preview.
                    _cancellationTokenSource = null;
                    NotifyOfPropertyChange(nameof(IsListening));
                    voiceViewModel.IsPlayingPreview = false;
                    _playingLock.Release();
                }
            }).ContinueWith(task =>
            {
                // Only faulted tasks reach here, and cancellation caused by stopping the preview
                // is not logged.
                if (!(task.Exception.InnerException is OperationCanceledException))
                {
                    Logger.Instance.Error("Failed to preview local voice: " + task.Exception?.ToString());
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void PreviewDownloadableVoice(VoiceResultViewModel voiceViewModel)
        {
            _playingLock.Wait();

            Task.Run(async () =>
            {
                try
                {
                    var soundPlayerFactory = ServiceContainer.GlobalInstance.GetService<ISoundPlayerFactory>();
                    // Storing the player in the field lets CancelVoicePreview stop playback from
                    // another thread, and the using block disposes it when playback ends.
                    using (_soundPlayer = soundPlayerFactory.Create(_voiceSettings.Devices))
                    {
                        NotifyOfPropertyChange(nameof(IsListening));
                        voiceViewModel.IsPlayingPreview = true;

                        using (var client = new HttpClient())
                        {
                            var responseStream = await client.GetStreamAsync(voiceViewModel.PreviewUrl);
                            _soundPlayer.PlaySoundAsync(() => responseStream, voiceViewModel.PreviewUrl, true);
                            await responseStream.DisposeAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("Failed to preview shop voice: " + ex?.ToString());
                }
                finally
                {
                    // Clearing the player here makes IsListening false even when the download or
                    // playback threw.
                    _soundPlayer = null;
                    NotifyOfPropertyChange(nameof(IsListening));
                    voiceViewModel.IsPlayingPreview = false;
                    _playingLock.Release();
                }
            });
        }

        private void CancelVoicePreview()
        {
            // Cancelling the token stops a local preview inside the speech service, and StopSound
            // stops a downloadable one.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;
            _soundPlayer?.StopSound();
        }
    }
    
    /// <summary>
    /// Presents the user's language settings unchanged except for the public voice, which reports
    /// the preview voice id.
    /// </summary>
    internal class VoicePreviewUserLanguage : IUserLanguage
    {
        private readonly IUserLanguage _userLanguage;
        public VoicePreviewUserLanguage(IUserLanguage userLanguage, string voiceId)
        {
            _userLanguage = userLanguage;
            PublicVoice = new VoicePreviewVoiceSettings(userLanguage.PublicVoice, voiceId);
        }

        public string Language => _userLanguage.Language;
        public TextReplacementDictionary Pronunciations => _userLanguage.Pronunciations;
        public IVoiceSettings PublicVoice { get; }
        
        public IVoiceSettings PrivateVoice => _userLanguage.PrivateVoice;

        private class VoicePreviewVoiceSettings : IVoiceSettings
        {
            private readonly IVoiceSettings _voiceSettings;
            public VoicePreviewVoiceSettings(IVoiceSettings voiceSettings, string voiceId)
            {
                _voiceSettings = voiceSettings;
                Id = voiceId;
            }

            public string Id { get; }
            /// <summary>
            /// Audio devices still come from the wrapped public voice settings, so the preview
            /// plays where the user's public voice would.
            /// </summary>
            public System.Collections.ObjectModel.Collection<string> Devices => _voiceSettings.Devices;
        }
    }
}
