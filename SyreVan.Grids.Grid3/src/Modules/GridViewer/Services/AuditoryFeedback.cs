/*
 * Gives auditory feedback by playing a per-type sound and optionally speaking a description. Sound
 * players are created lazily through the global service container and cached by feedback type. For
 * any type other than None, the sound is played on a thread-pool task that then speaks the
 * description. For None, only the description is spoken, and on the caller's thread. Voice
 * properties are pushed to the speech service only when the resolved language differs from the
 * last one applied.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Services
{
    public class AuditoryFeedback : IAuditoryFeedback
    {
        /// <summary>
        /// Name of the language whose voice properties were last applied. It starts as null, so the
        /// first spoken description always updates the voice.
        /// </summary>
        private string _currentLanguage;

        private readonly ISpeechService _speechService;
        /// <summary>
        /// Holds one player per feedback type, created on first request and reused afterwards.
        /// </summary>
        private readonly Dictionary<AuditoryFeedbackType, ISoundPlayer> _soundPlayers;

        public AuditoryFeedback(ISpeechService speechService) 
        {
            _speechService = speechService;
            _soundPlayers = new Dictionary<AuditoryFeedbackType, ISoundPlayer>();
        }

        public void PlayFeedback(AuditoryFeedbackType feedbackType, AudioDescription description = null)
        {            
            if (feedbackType != AuditoryFeedbackType.None)
            {
                // create sound player if required
                if (!_soundPlayers.ContainsKey(feedbackType))
                {
                    _soundPlayers[feedbackType] = ServiceContainer.GlobalInstance.GetService<ISoundPlayerFactory>().Create(feedbackType);
                }

                var soundPlayer = _soundPlayers[feedbackType];

                // The language settings are resolved inside the task, and the description is
                // spoken right after playback is started.
                Task.Run(() =>
                {
                    // Prefers the description's own language, otherwise the UI locale settings,
                    // which also supply the channel and volume for the sound.
                    var language = description?.Language ?? ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale().Settings;

                    soundPlayer.UseRightChannelOnly = language.PrivateVoice.UseRightAudioChannelOnly;
                    soundPlayer.Volume = language.PrivateVoice.Volume;
                    soundPlayer.PlaySoundAsync();

                    SpeakDescription(description);
                });

            }
            else
            {
                SpeakDescription(description);        
            }
        }

        private void SpeakDescription(AudioDescription description)
        {
            if (description != null && !String.IsNullOrEmpty(description.Description))
            {
                var language = description.Language ?? ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale().Settings;

                // Repeated descriptions in the same language skip UpdateVoiceProperties. A switch
                // from one language to another reapplies it once.
                if (language.Language != _currentLanguage)
                {
                    // update voice properties
                    SpeechUtility.UpdateVoiceProperties(_speechService, language);
                    _currentLanguage = language.Language;
                }

                _speechService.Speak(description.Description, description.Language, null, true);
            }
        }
    }
}
