/*
 * Per-GridViewer speech plug-in that applies the grid set locale's voice settings to the global
 * speech service. It serves the voice, audio device, volume, speed, pitch, mute and
 * speak-as-you-type commands. Each change writes to the speech service or to the locale's public
 * voice settings, updates the matching GridViewer indicators, and raises SpeechSettingsChanged;
 * voice and device changes are also saved to the user. Speak-as-you-type is held as a nullable
 * flag that is filled in from the user's speech settings on grid and settings changes. On Windows
 * the system device volume is mirrored into the public speech volume.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;


public class SpeechPlugin : SpeechPluginBase
{
    /// <summary>
    /// Null until a value has been stored, either on the first grid change or when set explicitly.
    /// While it is null, the computed CanEnableSpeakAsYouType is used instead.
    /// </summary>
    private bool? _allowSpeakAsYouType;

    public event EventHandler? SpeakAsYouTypeChanged;
    #region Properties
    /// <summary>
    /// Read from GridApp.User on every access, so it always reflects the current user's settings.
    /// </summary>
    private SpeechSettings Settings => GridApp.User.Settings.SpeechSettings;

    /// <summary>
    /// The public voice settings belong to the current grid set's locale. SetVoice and
    /// SetAudioDevice modify them in place.
    /// </summary>
    private VoiceSettings PublicVoiceSettings => GridViewer.GridSet.Locale.Settings.PublicVoice;

    private bool IsCommputerControl => GridViewer.CurrentWorkspacePlugIn?.Definition.ID == "ComputerControl";

    /// <summary>
    /// True when at least one of letters, words or sentences is spoken. In the ComputerControl
    /// workspace, SpeakComputerControl must also be on. For example, words on but in
    /// ComputerControl with SpeakComputerControl off gives false.
    /// </summary>
    private bool CanEnableSpeakAsYouType => (Settings.SpeakLetters || Settings.SpeakSentences || Settings.SpeakWords) && (!IsCommputerControl || Settings.SpeakComputerControl);

    /// <summary>The actual setting will be contextual, depending on user's settings. For example, if speaking letters, words and sentences are all off then there is no point enabling Speak As You Type.</summary>
    public bool AllowSpeakAsYouType
    {
        get => _allowSpeakAsYouType ?? CanEnableSpeakAsYouType;
        protected set
        {
            // Turning it on while the settings forbid it shows a notification and returns early,
            // so the stored value is unchanged and no event fires. Turning it off is always
            // stored.
            if (value && !CanEnableSpeakAsYouType)
            {
                Notification.Enqueue(
                    StringTranslator.T("Speak as you type options are turned off.", "Speech Settings"),
                    new LibrarySymbol("[GRID3X]information.wmf"),
                    CommandCategories.Speech.DefaultColour);
                return;
            }

            _allowSpeakAsYouType = value;

            SpeakAsYouTypeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public override bool CanUseSecondScreen => true;
    #endregion

    internal SpeechPlugin(SpeechPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
    {
        // Applies the grid set's voice settings to the shared speech service now, and registers
        // the same step to run again on dispose.
        ResetVoiceProperties();
        AddDisposeAction(ResetVoiceProperties);

        if (PlatformUtility.PlatformType == PlatformType.Windows)
        {
            var deviceVolumeMonitor = ServiceContainer.GlobalInstance.GetService<IDeviceVolumeMonitor>();
            // Both the subscribe and unsubscribe delegates are handed over together with the
            // handler.
            AddDisposableEventHandler<EventHandler<DeviceVolumeChangedEventArgs>>(
                h => deviceVolumeMonitor.DeviceVolumeChanged += h,
                h => deviceVolumeMonitor.DeviceVolumeChanged -= h,
                OnDeviceVolumeChanged);
        }
    }

    protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
    {
        base.OnGridChanged(gridChangedEventArgs);

        // Stores the computed value only if nothing is stored yet. A value the user chose survives
        // later grid changes.
        _allowSpeakAsYouType ??= CanEnableSpeakAsYouType;

        // Always reset the UI
        UpdateIndicatorStatus();
    }

    private void OnDeviceVolumeChanged(object? sender, DeviceVolumeChangedEventArgs e)
    {
        var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
        // The system device volume becomes the public speech volume, and listeners are told the
        // settings changed.
        speechService.PublicVolume = e.CurrentVolume;
        RaiseSpeechSettingsChanged();
    }

    protected override void OnUserSettingsChanged()
    {
        ResetVoiceProperties();
        RaiseSpeechSettingsChanged();

        // Always reset the setting
        _allowSpeakAsYouType = AllowSpeakAsYouType && CanEnableSpeakAsYouType;
        UpdateIndicatorStatus();
    }

    private void UpdateIndicatorStatus()
    {
        // Refreshes all three indicator groups the plug-in owns: speak-as-you-type, current voice
        // and audio device.
        SetSpeakAsYouTypeIndicatorStatus();

        SetChangeVoiceIndicatorStatus();

        SetAudioDeviceIndicatorStatus();
    }

    private void ResetVoiceProperties()
    {
        var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
        var languageOptions = GridViewer.GridSet.Locale.Settings;
        SpeechUtility.UpdateVoiceProperties(speechService, languageOptions);
    }


    /// <summary>
    /// Known auto-content types get their source (the audio device source needs this plug-in). Any
    /// other type yields null.
    /// </summary>
    protected override AutoContentSource CreateAutoContentSource(string autoContentType)
    {
        switch (autoContentType)
        {
            case "Speech.ChangePublicVoiceAutoContent":
                return new ChangePublicVoiceAutoContentSource();

            case "Speech.ChangeAudioDeviceAutoContent":
                return new ChangeAudioDeviceAutoContentSource(this);

            default:
                return null!;
        }
    }

    internal void SetAudioDevice(string audioDevice)
    {
        // The chosen device is stored in the locale's public voice settings. The indicator is
        // refreshed before the user is saved.
        PublicVoiceSettings.SelectedDevice = audioDevice;
        SetAudioDeviceIndicatorStatus();
        GridApp.User.Save(false, true);
    }

    internal void SetAudioDeviceIndicatorStatus(IEnumerable<string>? devices = null)
    {
        // Without a supplied list, the current devices are read from the speech service. The
        // stored device list is updated from that list, and the first stored device still present
        // becomes the active indicator.
        var currentDevices = devices ?? ServiceContainer.GlobalInstance.GetService<ISpeechService>().Devices.ToList();
        PublicVoiceSettings.UpdateDevices(currentDevices);
        var selectedAudioDevice = PublicVoiceSettings.Devices.FirstOrDefault(device => currentDevices.Contains(device));
        GridViewer.SetIndicatorStatus(
            CreateAudioDeviceAutoContentIndicatorStateKey(selectedAudioDevice!),
            IndicatorStatus.Active);
    }

    internal void SetVoice(string voice)
    {
        // It's not safe to alter the definition, because it could be one used by the whole GridSet or shared GridSet Voices.
        PublicVoiceSettings.Id = voice;

        // The indicator is updated before saving and before notifying listeners, so handlers see
        // the new indicator state.
        SetChangeVoiceIndicatorStatus();

        GridApp.User.Save(false, true);

        RaiseSpeechSettingsChanged();
    }

    private void SetChangeVoiceIndicatorStatus()
    {
        // Two keys are activated because a voice can be chosen either by the ChangePublicVoice
        // command or by its auto-content variant. Each key matches buttons whose voice parameter
        // equals the current voice id.
        GridViewer.SetIndicatorStatus(CreateVoiceIndicatorStateKey(PublicVoiceSettings.Id), IndicatorStatus.Active);
        // For buttons which use SetAutoContent
        GridViewer.SetIndicatorStatus(CreateVoiceAutoContentIndicatorStateKey(PublicVoiceSettings.Id), IndicatorStatus.Active);
    }

    /// <summary>
    /// Matches auto-content audio-device commands whose device parameter equals the given device.
    /// </summary>
    private static IndicatorStateKey CreateAudioDeviceAutoContentIndicatorStateKey(string audioDevice) => new CommandDefinitionIndicatorStateKey<string>(
        ChangeAudioDeviceAutoContentCommandDefinition.Instance,
        c => ChangeAudioDeviceAutoContentCommandDefinition.GetAudioDevice(c.Parameters),
        audioDevice);

    private static IndicatorStateKey CreateVoiceIndicatorStateKey(string voice) => new CommandDefinitionIndicatorStateKey<string>(
        // Because it could be the command or AutoContent which set the voice, we only want to respond to the command.
        ChangePublicVoiceCommandDefinition.Instance,
        c => ChangeVoiceCommandDefinitionBase.GetVoice(c.Parameters),
        voice,
        ChangePublicVoiceCommandDefinition.Instance);

    internal static CommandDefinitionIndicatorStateKey<string> CreateVoiceAutoContentIndicatorStateKey(string voice) => new CommandDefinitionIndicatorStateKey<string>(
        ChangePublicVoiceAutoContentCommandDefinition.Instance,
        c => ChangePublicVoiceAutoContentCommandDefinition.GetVoice(c.Parameters),
        voice);

    internal void SetVolume(SetValueOptions option, int volume)
    {
        var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
        // For ResetVolume, without this a user who has turned off sound will think it didn't work
        speechService.PublicMute = false;
        // The setter lambda also writes the applied value back into volume, so the indicator below
        // is keyed on the resulting volume, not the requested one. Steps are 10.
        ToggleCommandUtility.SetValueOption(option, volume, speechService.PublicVolume, v => speechService.PublicVolume = volume = v, 
            SpeechPublicVolumeCommandDefinition.Instance, GridViewer, increment: 10);
        GridViewer.SetIndicatorStatus(CreateVolumeIndicatorStateKey(volume), IndicatorStatus.Active);
        RaiseSpeechSettingsChanged();
    }

    /// <summary>
    /// Matches SetPublicVolume commands whose volume parameter equals the given value.
    /// </summary>
    private static IndicatorStateKey CreateVolumeIndicatorStateKey(int volume) => new CommandDefinitionIndicatorStateKey<int>(
        SetPublicVolumeCommandDefinition.Instance,
        c => SetVolumeCommandDefinitionBase.GetVolume(c.Parameters),
        volume,
        SetPublicVolumeCommandDefinition.Instance);

    /// <summary>
    /// Resolved from the global container on each access.
    /// </summary>
    private ISpeechService SpeechService => ServiceContainer.GlobalInstance.GetService<ISpeechService>();

    internal void SetSpeechSpeed(SetValueOptions option, int speed = 0)
    {
        // Speed and pitch use the same step of 10 as volume but set no indicator, only raising the
        // settings-changed event.
        ToggleCommandUtility.SetValueOption(option, speed, SpeechService.PublicSpeed, v => SpeechService.PublicSpeed = v, 
            SpeechPublicSpeedCommandDefinition.Instance, GridViewer, increment: 10);
        RaiseSpeechSettingsChanged();
    }
    
    internal void SetSpeechPitch(SetValueOptions option, int pitch = 0)
    {
        ToggleCommandUtility.SetValueOption(option, pitch, SpeechService.PublicPitch, v => SpeechService.PublicPitch = v, 
            SpeechPublicPitchCommandDefinition.Instance, GridViewer, increment: 10);
        RaiseSpeechSettingsChanged();
    }
    
    internal void UpdateMute(ToggleAction action)
    {
        ToggleCommandUtility.UpdateToggle(() => SpeechService.PublicMute, v => SpeechService.PublicMute = v, action);
        // The mute indicator is Active while muted and Normal otherwise.
        GridViewer.SetIndicatorStatus(MutePublicVolumeCommandDefinition.Instance, SpeechService.PublicMute ? IndicatorStatus.Active : IndicatorStatus.Normal);
        RaiseSpeechSettingsChanged();
    }

    internal void UpdateSpeakAsYouType(ToggleAction action)
    {
        // Goes through the AllowSpeakAsYouType setter, so enabling it can be refused with a
        // notification.
        ToggleCommandUtility.UpdateToggle(() => AllowSpeakAsYouType, v => AllowSpeakAsYouType = v, action);
        SetSpeakAsYouTypeIndicatorStatus();
    }

    private void SetSpeakAsYouTypeIndicatorStatus()
    {
        // The indicator is Normal when speak-as-you-type is allowed and Active when it is not.
        GridViewer.SetIndicatorStatus(SpeakAsYouTypeCommandDefinition.Instance, AllowSpeakAsYouType ? IndicatorStatus.Normal : IndicatorStatus.Active);
    }
}
