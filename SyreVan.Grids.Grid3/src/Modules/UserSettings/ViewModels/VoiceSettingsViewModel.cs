/*
 * Edits one voice profile of a user language on a settings tab: the public voice used for speaking
 * aloud, or the private voice used for audio feedback, chosen once by the constructor flag. The
 * language comes from the parent window's selected language, or from the language given to the
 * constructor when there is no parent. OnSelectedLanguageChanged points _settings at that
 * language's voice object and rebuilds the device list, and every property reads or writes that
 * object directly. Pitch, speed and volume edits go through the editing context as actions and are
 * also copied into the speech service, so the Speak test uses them at once. OnNavigated copies the
 * stored values into the service again whenever the tab is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class VoiceSettingsViewModel : SettingsWindowLanguageTabViewModelBase
{
    private readonly UserLanguage _newUserLanguage;
    private readonly ISpeechService _speechService;
    private readonly bool _isPrivateSettings;
    /// <summary>
    /// This is the language's own PrivateVoice or PublicVoice object, not a copy, and it is
    /// replaced on each language change. It is assigned only when a speech service exists.
    /// </summary>
    private VoiceSettings _settings;

    public IEnumerable<NameValueViewModel<string>> Devices { get; private set; }

    public VoiceSettings Model => _settings;

    public string Device
    {
        get => _settings.SelectedDevice;
        set
        {
            // A null value is ignored, so clearing the selection in the view keeps the previous
            // device.
            if (value != null)
            {
                _settings.SelectedDevice = value;
                NotifyOfPropertyChange(nameof(Device));
            }
        }
    }

    private SpeechVoiceInfo GetSelectedVoice()
    {
        // Looks up the stored Id among the voices for the current language. If none matches, it
        // falls back to a placeholder named "None" whose factory returns null.
        var voice = _speechService.GetSortedVoicesForLanguage(LanguageSettings.Language).FirstOrDefault(v => v.Id == _settings.Id);

        if (voice == null)
        {
            voice = new SpeechVoiceInfo(() => null)
            {
                Name = "None".T()
            };
        }

        return voice;
    }

    /// <summary>
    /// A new view model is built on each read, so ChangeVoice and SetDefaultVoice raise a Voice
    /// change to make the view read it again.
    /// </summary>
    public VoiceResultViewModel Voice => new VoiceResultViewModel(GetSelectedVoice(), null, null, null);

    public bool VoicesAvailable => _speechService.GetSortedVoicesForLanguage(LanguageSettings.Language).Any();

    public int Pitch
    {
        get => _settings.Pitch;
        set
        {
            // The action gets a getter and a setter for the value. Besides storing the value, the
            // setter copies it into the speech service's private or public pitch, picked by the
            // tab's flag.
            EditingContext.DoAction(new ChangeSettingAction<int>(
                () => _settings.Pitch,
                v =>
                {
                    _settings.Pitch = v;
                    if (_isPrivateSettings)
                    {
                        _speechService.PrivatePitch = v;
                    }
                    else
                    {
                        _speechService.PublicPitch = v;
                    }
                },
                value,
                Enumerable.Empty<string>()));

            NotifyOfPropertyChange(nameof(Pitch));
        }
    }

    public int Speed
    {
        get => _settings.Speed;
        set
        {
            // This follows the same pattern as Pitch, applied to speed.
            EditingContext.DoAction(new ChangeSettingAction<int>(
                () => _settings.Speed,
                v =>
                {
                    _settings.Speed = v;
                    if (_isPrivateSettings)
                    {
                        _speechService.PrivateSpeed = v;
                    }
                    else
                    {
                        _speechService.PublicSpeed = v;
                    }
                },
                value,
                Enumerable.Empty<string>()));

            NotifyOfPropertyChange(nameof(Speed));
        }
    }

    public int Volume
    {
        get => _settings.Volume;
        set
        {
            // This follows the same pattern as Pitch, applied to volume.
            EditingContext.DoAction(new ChangeSettingAction<int>(
                () => _settings.Volume,
                v =>
                {
                    _settings.Volume = v;
                    if (_isPrivateSettings)
                    {
                        _speechService.PrivateVolume = v;
                    }
                    else
                    {
                        _speechService.PublicVolume = v;
                    }
                },
                value,
                Enumerable.Empty<string>()));

            NotifyOfPropertyChange(nameof(Volume));
        }
    }

    public bool ShowUseRightAudioChannelOnly => _isPrivateSettings;

    public bool UseRightAudioChannelOnly
    {
        // Only private settings carry this flag. For a public tab the getter returns false without
        // casting, and ShowUseRightAudioChannelOnly hides the control.
        get => _isPrivateSettings && ((PrivateVoiceSettings)_settings).UseRightAudioChannelOnly;
        set
        {
            ((PrivateVoiceSettings)_settings).UseRightAudioChannelOnly = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// This is the same language source that OnSelectedLanguageChanged uses when devices change.
    /// </summary>
    private UserLanguage LanguageSettings => Parent != null ? Parent.Languages.Selected : _newUserLanguage;


    private ICommand _changeVoiceCommand;
    public ICommand ChangeVoiceCommand => _changeVoiceCommand ?? (_changeVoiceCommand = new RelayCommand(() => ChangeVoice()));

    private void ChangeVoice()
    {
        var selectedVoice = GetSelectedVoice();

        var windowsManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();

        // The dialog receives the current voice to start from, and the Id it returns is written
        // straight into the language's voice settings.
        _settings.Id = windowsManager.ShowVoices(LanguageSettings, _settings, selectedVoice, Parent);

        NotifyOfPropertyChange(nameof(Voice));
    }


    public string TestLabel => "Speak".T("Language Settings");

    public string TestDescription => "Speak a sample phrase.".T("Language Settings");

    private ICommand _testCommand;
    public ICommand TestCommand => _testCommand ?? (_testCommand = new RelayCommand(_ => Test()));

    private void Test()
    {
        // The sample phrase is translated for the selected language. When there is no language,
        // null is passed for it.
        string message = "Imagination is more important than knowledge.".T("Language Settings", LanguageSettings?.Language);

        // The private flag makes the service use the private or the public pitch, speed and
        // volume.
        _speechService.Speak(message, Parent == null ? _newUserLanguage : Parent.Languages.Selected, null, _isPrivateSettings);
    }


    public string TestSoundsLabel => "Play sound".T("Language Settings");

    public string TestSoundsDescription => "Play a notification sound.".T("Language Settings");

    private ICommand _testSoundsCommand;
    public ICommand TestSoundsCommand => _testSoundsCommand ?? (_testSoundsCommand = new RelayCommand(_ => ServiceContainer.GlobalInstance.GetService<IAuditoryFeedback>().PlayFeedback(AuditoryFeedbackType.WordRevised, new AudioDescription())));

    private ICommand _windowsAudioCommand;
    public ICommand WindowsAudioCommand => _windowsAudioCommand ?? (_windowsAudioCommand = new RelayCommand(_ => ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().OpenAudioDeviceSettings()));

    public bool IsPrivateSettings => _isPrivateSettings;

    public override string Name => _isPrivateSettings ? "Audio feedback".T("Language Settings") : "Speaking".T("Language Settings");

    public string Image => _isPrivateSettings ? "/Modules/UserSettings/Resources/headphones_32.png" : "/Modules/UserSettings/Resources/audio.png";

    public override string TabDescription => _isPrivateSettings ? "Voice for audio highlighting, feedback and notifications.".T("Language Settings") : "Voice for speaking out loud.".T("Language Settings");

    public VoiceSettingsViewModel(BrowserWindowViewModelBase parent, GridEditor.EditActions.GridEditingContext editingContext, UserLanguage languageSettings, bool isPrivateSettings) : base(parent, editingContext)
    {
        _isPrivateSettings = isPrivateSettings;
        _newUserLanguage = languageSettings;
        _speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();

        //React to device changes in case it was unplugged
        if (_speechService != null)
        {
            // When a device is plugged in or removed, the list is rebuilt for the current
            // language. The handler is unsubscribed when this view model is disposed.
            AddDisposableEventHandler(h => _speechService.DevicesChanged += h,
                                      h => _speechService.DevicesChanged -= h,
                                      (s, e) => OnSelectedLanguageChanged(this, LanguageSettings));
        }

        OnSelectedLanguageChanged(this, languageSettings);
        OnNavigated();
    }

    protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
    {
        if (_speechService != null)
        {
            _settings = _isPrivateSettings ? e.PrivateVoice : e.PublicVoice;
            // The voice settings are updated with the current device list before Device is read
            // below.
            _settings.UpdateDevices(_speechService.Devices);

            var selectedDevice = Device;

            var knownHardwareNames = ServiceContainer.GlobalInstance.GetService<IKnownHardware>();
            // Each device name is the value. Its display name comes from the known-hardware
            // lookup, which falls back to the raw name.
            var devices = new List<NameValueViewModel<string>>(_speechService.Devices.Select(x => new NameValueViewModel<string>(x, knownHardwareNames.Get(x, KnownHardwareType.Audio, x))));
            if (!string.IsNullOrEmpty(selectedDevice))
            {
                // A saved device that is missing is appended with a "(not connected)" suffix, so
                // the selection stays visible and is not lost. For example, an unplugged "USB
                // Headset" appears as "USB Headset (not connected)" at the end of the list.
                if (!devices.Select(d => d.Value).Contains(selectedDevice))
                {
                    string displayName = knownHardwareNames.Get(selectedDevice, KnownHardwareType.Audio, selectedDevice) + " (not connected)".T("Speech Settings");
                    devices.Add(new NameValueViewModel<string>(selectedDevice, displayName));
                }
            }
            Devices = devices;

            // Every property reads from _settings, and that object may just have been replaced, so
            // all properties are announced as changed.
            NotifyOfAllPropertiesChanged();
        }
    }

    public void SetDefaultVoice()
    {
        UserLanguage settings = Parent != null ? Parent.Languages.Selected : _newUserLanguage;
        // The service chooses a default voice and stores it in the language settings. The line
        // below copies the matching Id into _settings.
        _speechService.SetDefaultVoice(settings);

        //Set user's voice settings to new default
        _settings.Id = _isPrivateSettings ? settings.PrivateVoice.Id : settings.PublicVoice.Id;
        NotifyOfPropertyChange(nameof(Voice));
    }

    public override void OnNavigated()
    {
        //Update test voice with current setting
        if(_speechService != null)
        {
            // Public and private voices share one speech service. Showing this tab therefore
            // pushes its own stored values so that a test uses them.
            if(_isPrivateSettings)
            {
                _speechService.PrivatePitch = Pitch;
                _speechService.PrivateSpeed = Speed;
                _speechService.PrivateVolume = Volume;
            }
            else
            {
                _speechService.PublicPitch = Pitch;
                _speechService.PublicSpeed = Speed;
                _speechService.PublicVolume = Volume;
            }
        }
        
        base.OnNavigated();
    }
}
