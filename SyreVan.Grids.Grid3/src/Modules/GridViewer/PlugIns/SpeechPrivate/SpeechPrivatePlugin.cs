/*
 * Applies changes to the private voice, volume, speed, pitch and mute. The voice goes to the
 * current grid set's locale settings, and the other values go to the global speech service. The
 * voice, volume and mute setters also set the matching command indicator. Every setter, like a
 * user settings change, ends by raising the speech settings changed notification.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.PlugIns.SpeechPrivate;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.SpeechPrivate
{
    public class SpeechPrivatePlugin : SpeechPluginBase
    {
        internal SpeechPrivatePlugin(SpeechPrivatePlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
        {
        }

        /// <summary>
        /// A user settings change is passed on as a speech settings change, so listeners re-read
        /// their values.
        /// </summary>
        protected override void OnUserSettingsChanged()
        {
            RaiseSpeechSettingsChanged();
        }

        /// <summary>
        /// The direct cast requires PrivateVoice to be a VoiceSettings instance and throws
        /// InvalidCastException otherwise.
        /// </summary>
        internal void SetVoice(string voice)
        {
            ((VoiceSettings)GridViewer.GridSet.Locale.Settings.PrivateVoice).Id = voice;
            GridViewer.SetIndicatorStatus(CreateVoiceIndicatorStateKey(voice), IndicatorStatus.On);
            RaiseSpeechSettingsChanged();
        }

        /// <summary>
        /// The key pairs the change-private-voice command definition with a selector that reads a
        /// voice from command parameters, and with the voice value to match.
        /// </summary>
        private static IndicatorStateKey CreateVoiceIndicatorStateKey(string voice)
            => new CommandDefinitionIndicatorStateKey<string>(ChangePrivateVoiceCommandDefinition.Instance, c => ChangeVoiceCommandDefinitionBase.GetVoice(c.Parameters), voice, ChangePrivateVoiceCommandDefinition.Instance);

        internal void SetVolume(SetValueOptions option, int volume)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            // Setting a volume clears private mute first, even when the option leaves the value
            // unchanged.
            speechService.PrivateMute = false;
            // When SetValueOption calls the setter lambda, the lambda also writes the applied
            // value back into the local volume. The indicator below then uses the resolved value
            // rather than the raw argument.
            ToggleCommandUtility.SetValueOption(option, volume, speechService.PrivateVolume, v => speechService.PrivateVolume = volume = v, SpeechPrivateVolumeCommandDefinition.Instance, GridViewer);
            GridViewer.SetIndicatorStatus(CreateVolumeIndicatorStateKey(volume), IndicatorStatus.On);
            RaiseSpeechSettingsChanged();
        }

        private static IndicatorStateKey CreateVolumeIndicatorStateKey(int volume)
            => new CommandDefinitionIndicatorStateKey<int>(SetPrivateVolumeCommandDefinition.Instance, c => SetVolumeCommandDefinitionBase.GetVolume(c.Parameters), volume, SetPrivateVolumeCommandDefinition.Instance);

        /// <summary>
        /// Resolved from the global service container on every read.
        /// </summary>
        private ISpeechService SpeechService => ServiceContainer.GlobalInstance.GetService<ISpeechService>();

        /// <summary>
        /// Unlike SetVolume, this does not touch mute or set an indicator. The speed argument
        /// defaults to 0.
        /// </summary>
        internal void SetSpeechSpeed(SetValueOptions option, int speed = 0)
        {
            ToggleCommandUtility.SetValueOption(option, speed, SpeechService.PrivateSpeed, v => SpeechService.PrivateSpeed = v, SpeechPrivateSpeedCommandDefinition.Instance, GridViewer);
            RaiseSpeechSettingsChanged();
        }

        internal void SetSpeechPitch(SetValueOptions option, int pitch = 0)
        {
            ToggleCommandUtility.SetValueOption(option, pitch, SpeechService.PrivatePitch, v => SpeechService.PrivatePitch = v, SpeechPrivatePitchCommandDefinition.Instance, GridViewer);
            RaiseSpeechSettingsChanged();
        }

        internal void UpdateMute(ToggleAction action)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            // Applies the toggle action through getter and setter lambdas. The indicator is then
            // set from the resulting flag: On when muted, Off otherwise.
            ToggleCommandUtility.UpdateToggle(() => speechService.PrivateMute, v => speechService.PrivateMute = v, action);
            GridViewer.SetIndicatorStatus(MutePrivateVolumeCommandDefinition.Instance, speechService.PrivateMute ? IndicatorStatus.On : IndicatorStatus.Off);
            RaiseSpeechSettingsChanged();
        }
    }
}
