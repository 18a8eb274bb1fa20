/*
 * Wraps a cSensorySpeech instance as the consumer-facing speech API. The constructor resolves the
 * install folder and hands it to the wrapped object. It then builds a voice list whose entry 0 is
 * a 'No Speech' placeholder, followed by one Voice per engine index from 1 upward. Settings,
 * events and speak or stop calls are forwarded straight to the wrapped object. Selecting a Voice
 * or Device pushes the choice down at once. Device names are fetched on first use and cached until
 * RefreshDevices. RefreshVoices rebuilds the voice list, and RefreshLicences updates licence state
 * on the cached voices.
 */
using SyreVan.Speech;
using SyreVan.Speech.SpeechEngines;
using SyreVan.Speech.SpeechManager;
using System;
using System.Collections.Generic;
using System.IO;

using System.Linq;

using Microsoft.Win32;
using SyreVan.ComponentModel;

namespace SyreVan.SpeechLib;

/// <summary>
/// Banks Of Speech-enabled Speech Engines
/// </summary>
public class SpeechEngine : DisposableBase
{
    private readonly cSensorySpeech _sensorySpeech;

    private Voice? _currentVoice;
    private string? _currentDevice;
    private readonly List<Voice> _voices = new();
    private List<string>? _devices;

    //get list of certified speech engines
    public SpeechEngine(Licences.ILicenceSource? licenceSource = null)
    {
        // Created first, because the folder assignment and PopulateAvailableVoices below both
        // depend on it; it is registered through AddDisposable.
        _sensorySpeech = AddDisposable(new cSensorySpeech(licenceSource));

        // The default folder is SyreVan under the 32-bit Program Files. In a 32-bit process, a
        // SensoryDir registry value replaces it. GetValue returns the supplied default when the
        // value is missing and returns null when the key is missing; the ?? handles the second
        // case. A 64-bit process never reads the registry.
        var sensoryDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "SyreVan");
        // if we are running on a 32 bit system
        if (!Environment.Is64BitProcess)
            // if there is an entry in the registry
            sensoryDir = (string?)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\SyreVan", "SensoryDir", sensoryDir) ?? sensoryDir;

        Logger.Instance.Info("SpeechEngine SensoryDir =  " + sensoryDir);

        // Set before the voice list is built below, so the folder is in place before any voice is
        // read.
        _sensorySpeech.SensoryFolder = sensoryDir;

        PopulateAvailableVoices();
    }

    /// <summary>
    /// Rebuilds _voices from scratch. Entry 0 is the 'No Speech' placeholder with Index 0 and an
    /// Invalid licence, so each list position equals its engine voice index. For example, if
    /// VoiceCount returns 3, the list holds the placeholder and then indexes 1, 2 and 3. A count of
    /// 0 or -1 leaves only the placeholder.
    /// </summary>
    private void PopulateAvailableVoices()
    {
        _voices.Clear();
        _voices.Add(new Voice
        {
            CharacterName = "No Speech",
            LongName = "No Speech",
            LicenceCode = string.Empty,
            Licence = new Licence(LicenceStates.Invalid, 0)
        });

        var voiceCount = _sensorySpeech.VoiceCount();

        for (short i = 1; i <= voiceCount; i++)
        {
            // VoiceBaseName and NameTag take the index as text and parse it back into a number.
            // Each capability flag is true only when GetCaps returns Available, and GetCaps logs
            // any lookup failure and reports it as NotAvailable.
            var voice = new Voice
            {
                Index = i,
                LongName = _sensorySpeech.VoiceBaseName(i.ToString()!)!,
                LicenceCode = _sensorySpeech.NameTag(i.ToString()!),
                CanChangePitch = _sensorySpeech.GetCaps(SpeechEngineCapabilities.ChangePitch, i) == GetCapsResult.Available,
                CanChangeSpeed = _sensorySpeech.GetCaps(SpeechEngineCapabilities.ChangeSpeed, i) == GetCapsResult.Available,
                HasWordEvents = _sensorySpeech.GetCaps(SpeechEngineCapabilities.WordEvents, i) == GetCapsResult.Available,
                CanCreateWav = _sensorySpeech.GetCaps(SpeechEngineCapabilities.CreateWav, i) == GetCapsResult.Available,
                CanChangeDevice = _sensorySpeech.GetCaps(SpeechEngineCapabilities.ChangeDevice, i) == GetCapsResult.Available
            };
            // Must run after Index and LicenceCode are set, because SetLicenceState reads both.
            SetLicenceState(voice);
            voice.LanguageCode = _sensorySpeech.VoiceLanguage(i);
            voice.Age = _sensorySpeech.VoiceAge(i);
            // The engine returns gender as a short, so it is cast onto the VoiceGender enum here.
            voice.Gender = (VoiceGender)_sensorySpeech.VoiceGender(i);
            voice.CharacterName = _sensorySpeech.VoiceCharacterName(i);
            // Yields 'engineId:externalId', or an empty string when the engine has no Id.
            voice.Id = _sensorySpeech.VoiceId(i);
            voice.Version = _sensorySpeech.VoiceVersion(i);
            voice.Description = _sensorySpeech.VoiceDescription(i);
            _voices.Add(voice);
            Logger.Instance.Info("SpeechEngine added " + voice.Id);
        }
    }

    /// <summary>
    /// speech stopped delegate
    /// </summary>
    public event EventHandler SpeechStopped
    {
        // Subscriptions go straight onto the wrapped object's event, so nothing is stored here;
        // the same applies to the two events below.
        add
        {
            _sensorySpeech.Stopped += value;
        }
        remove
        {
            _sensorySpeech.Stopped -= value;
        }
    }

    /// <summary>
    /// Positions arrive already reduced by one in cSensorySpeech.OnNextWord; for example, a reader
    /// position of 5 reaches these handlers as 4.
    /// </summary>
    public event EventHandler<CharacterPositionEventArgs>? WordPosition
    {
        add
        {
            _sensorySpeech.NextWord += value;
        }
        remove
        {
            _sensorySpeech.NextWord -= value;
        }
    }

    public event EventHandler? SpeechStarted
    {
        add
        {
            _sensorySpeech.Started += value;
        }
        remove
        {
            _sensorySpeech.Started -= value;
        }
    }

    /// <summary>
    /// Only drops the cache; the next read of Devices queries the device list again.
    /// </summary>
    public void RefreshDevices()
    {
        _devices = null;
    }

    /// <summary>
    /// Refreshes the engines' voices, then rebuilds _voices with new Voice objects; the object held
    /// in _currentVoice is left as it was.
    /// </summary>
    public void RefreshVoices()
    {
        Logger.Instance.Info("Refreshing available voices");
        _sensorySpeech.RefreshVoices();
        PopulateAvailableVoices();
    }

    /// <summary>
    /// Maps the engine's licence state onto a Licence. An empty LicenceCode yields Invalid without
    /// querying the engine. Licenced gives Valid, Unlicenced gives Unlicenced, and Demo carries the
    /// remaining demo days. Any other result, such as NotAvailable, gives Unknown. The day count is
    /// 0 in every case except Demo.
    /// </summary>
    private void SetLicenceState(Voice voice)
    {
        if (string.IsNullOrEmpty(voice.LicenceCode))
        {
            voice.Licence = new Licence(LicenceStates.Invalid, 0);
        }
        else
        {
            var state = _sensorySpeech.VoiceLicenceState(voice.Index);
            if (state == LicenceStateResult.Licenced)
            {
                voice.Licence = new Licence(LicenceStates.Valid, 0);
            }
            else if (state == LicenceStateResult.Unlicenced)
            {
                voice.Licence = new Licence(LicenceStates.Unlicenced, 0);
            }
            else if (state == LicenceStateResult.Demo)
            {
                var demoDaysRemaining = _sensorySpeech.VoiceLicenceDemoDaysRemaining(voice.Index);
                voice.Licence = new Licence(LicenceStates.Demo, demoDaysRemaining);
            }
            else
                voice.Licence = new Licence(LicenceStates.Unknown, 0);
        }
    }

    /// <summary>
    /// Blank text is ignored and failures are logged, not thrown; for live output, the call does
    /// not wait for speech to finish.
    /// </summary>
    public void Speak(string text)
    {
        _sensorySpeech.Speak(text);
    }

    /// <summary>
    /// Builds and caches the list on first read, and again after RefreshDevices; ToArray hands
    /// callers a copy, so they cannot change the cache.
    /// </summary>
    public IEnumerable<string> Devices => (_devices ?? (_devices = GetDevices())).ToArray();

    /// <summary>
    /// Position i in the result is engine device i+1, because DeviceCount and DeviceBaseName both
    /// skip the 'No Audio' entry at position 0. The loop condition calls DeviceCount on every pass.
    /// A failed count gives an empty list, and a failed name lookup returns null, which is added as
    /// it is.
    /// </summary>
    private List<string> GetDevices()
    {
        var result = new List<string>();

        // NB 0 is 'No Audio'
        // We don't expose this to consumers
        for (short i = 0; i < _sensorySpeech.DeviceCount(); i++)
        {
            var deviceName = _sensorySpeech.DeviceBaseName(i);
            result.Add(deviceName!);
            Logger.Instance.Info("SpeechEngine added device " + deviceName);
        }

        return result;
    }

    /// <summary>
    /// Returns a snapshot array in which index 0 is the 'No Speech' placeholder.
    /// </summary>
    public IEnumerable<Voice> Voices => _voices.ToArray();
    /// <summary>
    /// Reads and writes a static flag on SpeechEngines, so the value is shared by every instance.
    /// </summary>
    public bool DebugMode { get => _sensorySpeech.DEBUGMODE; set => _sensorySpeech.DEBUGMODE = value; }
    /// <summary>
    /// Pitch, Volume and Speed are clamped to 0..100 by the wrapped setters; for example, setting
    /// 150 reads back as 100.
    /// </summary>
    public short Pitch { get => _sensorySpeech.Pitch; set => _sensorySpeech.Pitch = value; }
    public short Volume { get => _sensorySpeech.Volume; set => _sensorySpeech.Volume = value; }
    public short Speed { get => _sensorySpeech.Speed; set => _sensorySpeech.Speed = value; }
    /// <summary>
    /// When true, live speech uses the per-word reader; wave output always ignores this setting.
    /// </summary>
    public bool ForceWordEvents { get => _sensorySpeech.ForceWordEvents; set => _sensorySpeech.ForceWordEvents = value; }
    /// <summary>
    /// Clamped to 10..5000 by the wrapped setter and passed to the per-word reader.
    /// </summary>
    public int WordPauseTime { get => _sensorySpeech.WordPauseTime; set => _sensorySpeech.WordPauseTime = value; }
    /// <summary>
    /// Requires a non-null voice. Its Index becomes the wrapped SelectedVoice, which Speak uses to
    /// pick the engine voice; Index 0 selects 'No Speech'.
    /// </summary>
    public Voice? Voice
    {
        get => _currentVoice;
        set
        {
            _currentVoice = value;
            _sensorySpeech.SelectedVoice = value!.Index;
        }
    }

    /// <summary>
    /// The name is passed to the wrapped SelectedDevice, which Speak copies into each SpeechChunk.
    /// </summary>
    public string? Device
    {
        get => _currentDevice;
        set
        {
            _currentDevice = value;
            _sensorySpeech.SelectedDevice = value!;
        }
    }

    /// <summary>
    /// Waits up to one second for the speak lock shared by all instances; on a timeout the error is
    /// logged and nothing is stopped.
    /// </summary>
    public void StopSpeaking()
    {
        _sensorySpeech.StopSpeaking();
    }

    /// <summary>
    /// An empty file name is logged and ignored. Otherwise any existing file is deleted first, then
    /// mono audio at sampleRate is written.
    /// </summary>
    public void CreateWavFile(string text, string fileName, int sampleRate)
    {
        _sensorySpeech.CreateWavFile(text, fileName, sampleRate);
    }

    /// <summary>
    /// Renders the text into memory and waits for it to finish, then resamples only when waveFormat
    /// is given. Without waveFormat, blank text or a voice whose engine lacks CreateWav yields an
    /// empty array.
    /// </summary>
    public byte[] CreateWav(string text, NAudio.Wave.WaveFormat? waveFormat = null)
    {
        return _sensorySpeech.CreateWav(text, waveFormat);
    }

    /// <summary>
    /// Each channel is clamped to 1..100 before use, so (0, 250) becomes (1, 100).
    /// </summary>
    public void SetSystemVolume(short left, short right)
    {
        _sensorySpeech.SetSystemVolume(left, right);
    }

    public bool IsSpeaking()
    {
        return _sensorySpeech.Speaking();
    }

    /// <summary>
    /// Refreshes the engine licence data, then recomputes Licence on each cached Voice in place, so
    /// Voice references already handed out see the new state.
    /// </summary>
    public void RefreshLicences()
    {
        _sensorySpeech.RefreshLicences();
        foreach (var voice in _voices)
            SetLicenceState(voice);
    }
}
