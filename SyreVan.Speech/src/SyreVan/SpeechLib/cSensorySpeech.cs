/*
 * Bridges the voice list held by a SpeechEngines instance to index-based queries and a single
 * speak path. Voice queries take an index into SpeechEngineVoices, where 0 is 'No Speech'. Device
 * queries shift past the 'No Audio' entry. Speak and StopSpeaking serialize on a static semaphore
 * shared by all instances. Speak stops current speech, builds a SpeechChunk from the clamped
 * settings and chooses a per-word or whole-chunk reader. Reader events reach this object's events
 * through a SpeechEventThread wired in the constructor, and SpeechEngines listens to each reader
 * as well.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SyreVan.Speech.SpeechEngines;
using SyreVan.Speech.SpeechManager;
using System.Threading;

namespace SyreVan.SpeechLib;

public class cSensorySpeech : SyreVan.ComponentModel.DisposableBase
{
    /// <summary>
    /// Raised by the relay handlers OnStarted, OnStopped and OnNextWord below, with the sender
    /// those handlers receive.
    /// </summary>
    public event EventHandler Stopped;
    public event EventHandler Started;
    public event EventHandler<CharacterPositionEventArgs> NextWord;

    /// <summary>
    /// Debugging mode
    /// </summary>
    public bool DEBUGMODE { get => Speech.SpeechEngines.SpeechEngines.DebugMode; set => Speech.SpeechEngines.SpeechEngines.DebugMode = value; }

    /// <summary>
    /// The lock wait limit: a Speak or StopSpeaking call that waits longer than this throws a
    /// TimeoutException, which is then caught and logged.
    /// </summary>
    private const int _speakSemaphoreTimeout = 1000;
    /// <summary>
    /// Static, so every instance shares one count-1 lock, and at most one Speak or StopSpeaking
    /// body runs at a time in the process.
    /// </summary>
    private static SemaphoreSlim _speakSemaphore = new(1, 1);

    private bool _forceWordEvents;
    public bool ForceWordEvents { get => _forceWordEvents; set => _forceWordEvents = value; }

    private short _pitch;
    /// <summary>
    /// Clamped to 0..100: -5 is stored as 0 and 120 as 100. Volume and Speed below follow the same
    /// rule.
    /// </summary>
    public short Pitch { get => _pitch; set => _pitch = (short)Math.Min(Math.Max(value, (short)0), (short)100); }

    private short _volume;
    public short Volume { get => _volume; set { _volume = (short)Math.Min(Math.Max(value, (short)0), (short)100); } }

    private short _speed;
    public short Speed { get => _speed; set => _speed = (short)Math.Min(Math.Max(value, (short)0), (short)100); }

    private int _wordPauseTime;
    /// <summary>
    /// Clamped to 10..5000: 3 is stored as 10. The constructor sets 100.
    /// </summary>
    public int WordPauseTime { get => _wordPauseTime; set => _wordPauseTime = Math.Min(Math.Max(value, 10), 5000); }

    private SpeechEventThread _speechEventThread;
    /// <summary>
    /// Registered through AddDisposable in the constructor; it supplies voices, active engines,
    /// stopping and the speaking state.
    /// </summary>
    private readonly Speech.SpeechEngines.SpeechEngines _speechEngines;

    public string SensoryFolder { get => _speechEngines.SensoryFolder; set => _speechEngines.SensoryFolder = value; }
    /// <summary>
    /// Copied into each SpeechChunk by Speak; it stays null until it is set.
    /// </summary>
    public string SelectedDevice { get; set; }
    /// <summary>
    /// The index into SpeechEngineVoices that Speak uses; the default of 0 is the 'No Speech'
    /// entry.
    /// </summary>
    public short SelectedVoice { get; set; }

    /// <summary>
    /// Looks the voice up by index and tests whether its engine's Capabilities contains the flag.
    /// Any failure, such as a bad index, is logged and reported as NotAvailable. Only Available and
    /// NotAvailable are ever returned.
    /// </summary>
    public GetCapsResult GetCaps(SpeechEngineCapabilities capability, short VoiceIndex)
    {
        try
        {
            var voice = _speechEngines.SpeechEngineVoices[VoiceIndex];
            var hasCapability = voice.SpeechEngine.Capabilities.Contains(capability);
            return hasCapability ? GetCapsResult.Available : GetCapsResult.NotAvailable;
        }
        catch (Exception ex)
        {
            Logger.Instance.ErrorFormat("GetCaps({0},{1}): {2}", capability, VoiceIndex, ex);
            return GetCapsResult.NotAvailable;
        }
    }

    /// <summary>
    /// Takes the shared lock, so a stop cannot run in the middle of Speak building and starting a
    /// reader. A lock timeout or a stop failure is logged, not thrown.
    /// </summary>
    public void StopSpeaking()
    {
        try
        {
            if (!_speakSemaphore.Wait(_speakSemaphoreTimeout))
                throw new TimeoutException($"Speak wait timeout ({_speakSemaphoreTimeout}ms) exceeded"); ;
            try
            {
                _speechEngines.StopSpeaking();
            }
            finally
            {
                _speakSemaphore.Release();
            }
        }
        catch (Exception ex)
        {
            Logger.Instance.ErrorFormat("StopSpeaking: {0}", ex);
        }
    }

    public bool Speaking()
    {
        return _speechEngines.IsSpeaking;
    }

    public string VoiceId(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        if (string.IsNullOrEmpty(voice.SpeechEngine.Id))
            return string.Empty;

        // Combines the engine Id and the voice's external id with a colon; an empty string is
        // returned when the engine Id is null or empty.
        return $"{voice.SpeechEngine.Id}:{voice.ExternalId}";
    }

    /// <summary>
    /// The index arrives as text and is parsed with int.Parse, so non-numeric text throws a
    /// FormatException.
    /// </summary>
    public string VoiceName(string Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[int.Parse(Index)];
        return voice.Name;
    }

    /// <summary>
    /// For example, 4 entries give 3 speech-capable voices, and an empty list would give -1.
    /// </summary>
    public short VoiceCount()
    {
        var result = _speechEngines.SpeechEngineVoices;

        // First result is always 'No Speech', so number of speech capable voices is -1
        return (short)(result.Count - 1);
    }

    /// <summary>
    /// The old file is deleted before rendering, so a failed delete is logged and ends the call
    /// early. Audio is requested in mono at sampleRate. Exceptions from WriteAllBytes are not
    /// caught here.
    /// </summary>
    public void CreateWavFile(string speechText, string fileName, int sampleRate)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            Logger.Instance.Warn("CreateWavFile called with an empty file name");
            return;
        }

        try
        {
            if (File.Exists(fileName))
                File.Delete(fileName);
        }
        catch (Exception ex)
        {
            Logger.Instance.ErrorFormat("Cannot speak to wave file '{0}' as the existing file could not be deleted: {1}", fileName, ex);
            return;
        }

        Logger.Instance.InfoFormat("Speaking to {0}hz wave file '{1}'", sampleRate, fileName);
        File.WriteAllBytes(fileName, CreateWav(speechText, new(sampleRate, channels: 1)));
    }

    /// <summary>
    /// Passing a stream makes Speak wait for the reader to finish, so the stream is complete when
    /// it is read. The sample rate handed to the chunk is 0, and resampling happens only when
    /// waveFormat is supplied.
    /// </summary>
    public byte[] CreateWav(string speechText, NAudio.Wave.WaveFormat? waveFormat = null)
    {
        var memoryStream = new MemoryStream();
        Speak(speechText, 0, memoryStream);
        return waveFormat == null
            ? memoryStream.ToArray()
            : NAudioResampler.Resample(memoryStream, waveFormat).ToArray();
    }

    public void Speak(string speechText, int wavStreamSampleRate = 0, MemoryStream? wavStream = null)
    {
        try
        {
            // Blank or whitespace text returns before the lock is taken, so any current speech
            // keeps playing.
            if (string.IsNullOrWhiteSpace(speechText))
            {
                return;
            }

            var isWaveStream = wavStream != null;
            var voice = _speechEngines.SpeechEngineVoices[SelectedVoice];
            // Wave output requires the selected voice's engine to list CreateWav; otherwise a
            // warning is logged and the stream stays empty.
            if (isWaveStream && !voice.SpeechEngine.Capabilities.Contains(SpeechEngineCapabilities.CreateWav))
            {
                Logger.Instance.WarnFormat("{0} voice '{1}' cannot be spoken to a wave file as its engine doesn't support this", voice.SpeechEngine.Name, voice.InternalId);
                return;
            }

            // The lock is taken only after the checks above, so rejected calls never wait on it.
            if (!_speakSemaphore.Wait(_speakSemaphoreTimeout))
                throw new TimeoutException($"Speak wait timeout ({_speakSemaphoreTimeout}ms) exceeded");
            try
            {
                // Whatever is playing is stopped first, so each call replaces the current speech
                // instead of queueing after it.
                _speechEngines.StopSpeaking();

                var speechChunk = new SpeechChunk(voice, (int)Speed, (int)Pitch, (int)Volume, SelectedDevice, speechText, wavStream, wavStreamSampleRate);

                if (Speech.SpeechEngines.SpeechEngines.DebugMode)
                {
                    var devices = speechChunk.WavStream == null ? string.Join("', '", speechChunk.Devices) : $"wavStream@{speechChunk.WavSampleRate}hz";
                    Logger.Instance.Info($"DEBUG: Speak with '{speechChunk.Voice.BaseName}' speed {speechChunk.Speed} pitch {speechChunk.Pitch} to '{devices}'");
                }

                // The per-word reader receives WordPauseTime and the engines; wave output always
                // uses the whole-chunk reader.
                Speech.SpeechManager.Readers.ISpeechChunkReader reader = ForceWordEvents && !isWaveStream
                    ? new Speech.SpeechManager.Readers.IndividualWordReader(speechChunk, WordPauseTime, _speechEngines)
                    : new Speech.SpeechManager.Readers.CompleteSpeechChunkReader(speechChunk);

                // Both listeners attach before Speak starts the reader, so they are subscribed
                // before the reader can raise its first event.
                _speechEventThread.Listen(reader);
                _speechEngines.Listen(reader);
                var speakTask = reader.Speak();
                // Live speech returns without waiting, and the lock is released when this method
                // leaves, not when speech ends. Wave output blocks until the task finishes, so the
                // caller's stream is filled.
                if (isWaveStream)
                    speakTask?.Wait();
            }
            finally
            {
                _speakSemaphore.Release();
            }
        }
        catch (Exception ex)
        {
            Logger.Instance.ErrorFormat("Speak: {0}", ex);
        }
    }

    /// <summary>
    /// OnStarted and OnStopped relay the reader events unchanged, passing the original sender.
    /// </summary>
    private void OnStarted(object sender, EventArgs e)
    {
        Started?.Invoke(sender, e);
    }

    private void OnStopped(object sender, EventArgs e)
    {
        Stopped?.Invoke(sender, e);
    }

    private void OnNextWord(object sender, CharacterPositionEventArgs e)
    {
        // Word position encoding was wrong
        var args = new CharacterPositionEventArgs(e.CharacterPosition - 1);
        // Subscribers receive the shifted position; for example, a reported position of 7 arrives
        // as 6.
        NextWord?.Invoke(sender, args);
    }

    public string VoiceBaseName(string Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[int.Parse(Index)];
        return voice.BaseName;
    }

    public string VoiceCharacterName(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        return voice.CharacterName;
    }

    /// <summary>
    /// Accepts any object and parses its ToString() as an int, so both numbers and numeric strings
    /// work; returns the voice's licence code.
    /// </summary>
    public string NameTag([MarshalAs(UnmanagedType.Struct)] object Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[int.Parse(Index.ToString()!)];
        return voice.LicenceCode;
    }

    public string VoiceLanguage(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        // A null language code becomes an empty string; VoiceDescription treats a null description
        // the same way.
        return voice.LanguageCode ?? string.Empty;
    }

    public short VoiceGender(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        // Returned as a short; SpeechEngine casts it back to VoiceGender.
        return (short)voice.Gender;
    }

    public Speech.VoiceAge VoiceAge(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        return voice.Age;
    }

    public int VoiceVersion(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        return voice.Version;
    }

    public string VoiceDescription(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        return voice.Description ?? string.Empty;
    }

    public LicenceStateResult VoiceLicenceState(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        return voice.LicenceState;
    }

    public int VoiceLicenceDemoDaysRemaining(short Index)
    {
        var voice = _speechEngines.SpeechEngineVoices[Index];
        return voice.LicenceDemoDaysRemaining;
    }

    public void RefreshLicences()
    {
        _speechEngines.RefreshLicences();
    }

    public void RefreshVoices()
    {
        _speechEngines.RefreshVoices();
    }

    /// <summary>
    /// Clamps each channel to 1..100, so 0 becomes 1 and 300 becomes 100. The values go to
    /// VolumeSetter and then to each active engine that implements IOutOfProcessSpeechEngine. One
    /// engine's failure is logged and the remaining engines still receive the values. A
    /// VolumeSetter exception is not caught here.
    /// </summary>
    public void SetSystemVolume(short leftVol, short rightVol)
    {
        leftVol = Math.Max(Math.Min(leftVol, (short)100), (short)1);
        rightVol = Math.Max(Math.Min(rightVol, (short)100), (short)1);

        VolumeSetter.SetWaveOutVolume(leftVol, rightVol);
        foreach (var engine in _speechEngines.ActiveSpeechEngines.OfType<IOutOfProcessSpeechEngine>())
        {
            try
            {
                engine.SetWaveOutVolume(leftVol, rightVol);
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat("Failed to set {0} volume: {1}", engine.Name, ex);
            }
        }
    }

    /// <summary>
    /// On any failure returns 0, so callers see no devices.
    /// </summary>
    public short DeviceCount()
    {
        try
        {
            // First result is always 'No Audio', so number of audio devices is -1
            return (short)(DeviceMapper.DirectSoundOutDevices.Count() -1);
        }
        catch (Exception ex)
        {
            Logger.Instance.ErrorFormat("Failed to get device count: {0}", ex);
            return 0;
        }
    }

    /// <summary>
    /// Skips Index+1 entries to pass 'No Audio', so Index 0 gives the second device's description.
    /// A failure, including an index past the end, is logged and returns null.
    /// </summary>
    public string? DeviceBaseName(short Index)
    {
        try
        {
            return DeviceMapper.DirectSoundOutDevices.Skip(Index + 1).First().Description;
        }
        catch (Exception ex)
        {
            Logger.Instance.ErrorFormat("Failed to get device {0} name: {1}", Index, ex);
            return null;
        }
    }

    /// <summary>
    /// The defaults go through the clamping setters, and the event relay is wired before
    /// SpeechEngines is created; the lock is static and is not created here.
    /// </summary>
    public cSensorySpeech(Licences.ILicenceSource? licenceSource = null)
    {
        // Default values
        Speed = 50;
        Pitch = 50;
        Volume = 50;
        WordPauseTime = 100;

        _speechEventThread = new();
        _speechEventThread.Started += OnStarted;
        _speechEventThread.Stopped += OnStopped;
        _speechEventThread.NextWord += OnNextWord;

        // Registered through AddDisposable; the licence source, which may be null, is passed
        // through unchanged.
        _speechEngines = AddDisposable(new Speech.SpeechEngines.SpeechEngines(licenceSource));
    }
}
