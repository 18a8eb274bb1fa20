/*
 * Wraps two BabTTS instances as one Welderia speech engine, switching between them when a chunk
 * needs a different voice or output device. The constructor sets the engine path and licence and
 * creates both instances and the chunk queue. It then registers each instance's end and word
 * events, which feed the shared queue. GetVoices maps each voice's reported gender and age, and
 * Speak picks or reopens an instance, sets pitch and speed, and either writes a WAV or speaks
 * asynchronously. StopSpeaking resets both instances.
 */
using BriteNia.BabTTSNet;
using SyreVan.Services;
using SyreVan.Speech.SpeechEngines.Voices;
using SyreVan.Speech.SpeechManager;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
 
namespace SyreVan.Speech.SpeechEngines
{
    public class WelderiaSpeechEngine : ISpeechEngine
    {
        private const string _engineId = "WELDERIA";
 
        /// <summary>
        /// Always two instances, created in the constructor and indexed by _currentEngine.
        /// </summary>
        private BabTTS[] _engines = null;
 
        // Text chunk queue
        private SpeechChunkQueue _chunkQueue;
 
        // Properties
        public string Id
        {
            get { return _engineId; }
        }
 
        public int SortOrder
        {
            get { return 1; }
        }
 
        public string Name
        {
            get { return "Welderia"; }
        }
 
        public IEnumerable<SpeechEngineCapabilities> Capabilities
        {
            get
            {
                yield return SpeechEngineCapabilities.ChangeSpeed;
                yield return SpeechEngineCapabilities.ChangePitch;
                yield return SpeechEngineCapabilities.WordEvents;
                yield return SpeechEngineCapabilities.ForceWordEvents;
                yield return SpeechEngineCapabilities.CreateWav;
                yield return SpeechEngineCapabilities.ChangeDevice;
            }
        }
 
        /// <summary>
        /// Get Welderia voices.
        /// </summary>
        /// <param name="sensoryFolder"></param>
        /// <returns></returns>
        public IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder)
        {
            // Only the first instance is asked for the voice list, and details come from the
            // static GetVoiceInfoEx for each name.
            var voiceNames = _engines[0].VoiceList;
 
            foreach (string name in voiceNames)
            {
                string language = WelderiaVoices.GetLanguage(name);
                // Voices with no known language are logged and skipped.
                if (language == null)
                {
                    Logger.Instance.WarnFormat("Unknown {0} voice: '{1}'", Name, name);
                    continue;
                }
 
                // These defaults stand if GetVoiceInfoEx fails, so the voice is still yielded with
                // unknown gender and age and a null language code.
                BABTTSINFO2 voiceInfo = default(BABTTSINFO2);
                var gender = VoiceGender.Unknown;
                var age = VoiceAge.Unknown;
                string languageCode = null;
 
                try
                {
                    ThrowIfError(BabTTS.GetVoiceInfoEx(name, ref voiceInfo));
                    languageCode = WelderiaVoices.GetLanguageCode(voiceInfo.LanguageISOCode);
 
                    // Any other gender value leaves the gender Unknown.
                    switch (voiceInfo.Gender)
                    {
                        case BabTtsGender.BabTtsFemale: gender = VoiceGender.Female; break;
                        case BabTtsGender.BabTtsMale: gender = VoiceGender.Male; break;
                        case BabTtsGender.BabTtsNeutral: gender = VoiceGender.Neutral; break;
                    }
 
                    // Relies on the enum's numeric order: Kid1 through Kid5 map to Child, and
                    // anything at or above Senior maps to Senior.
                    if (voiceInfo.Age >= BabTtsAge.BabTtsKid1 && voiceInfo.Age <= BabTtsAge.BabTtsKid5)
                    {
                        age = VoiceAge.Child;
                    }
                    else if (voiceInfo.Age == BabTtsAge.BabTtsTeen)
                    {
                        age = VoiceAge.Teenager;
                    }
                    else if (voiceInfo.Age == BabTtsAge.BabTtsAdult)
                    {
                        age = VoiceAge.Adult;
                    }
                    else if (voiceInfo.Age >= BabTtsAge.BabTtsSenior)
                    {
                        age = VoiceAge.Senior;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ex.ToString());
                }
 
                string displayName = WelderiaVoices.GetDisplayName(name);
                // The raw voice name becomes InternalId, which Speak passes to Open and compares
                // against _voices.
                yield return new SpeechEngineVoice(this, WelderiaVoices.GetLicenceCode(name),
                    displayName, displayName + " - " + language, name, 
                    name, languageCode, gender, age, 0, null);
            }
        }
 
        public Task Speak(SpeechChunk speechChunk)
        {
            _chunkQueue.Enqueue(speechChunk);
 
            try
            {
                int deviceId = DeviceMapper.GetOutputWaveDeviceId(speechChunk);
 
                SpeechEngineVoice voice = speechChunk.Voice;
                var engine = _engines[_currentEngine];
                // Example: both slots start empty with _currentEngine 1. Voice A on device 2 fails
                // to match instance 1, so the code moves to instance 0 and opens A there without a
                // Close. Voice B then fails on 0 and opens on 1. A later A moves back to 0, which
                // matches, and it is reused without reopening.
                if (voice.InternalId != _voices[_currentEngine] || deviceId != engine.Device)
                {
                    // Open the other one
                    engine = _engines[_currentEngine = 1 - _currentEngine];
 
                    // Does this one needs initialising?
                    if (voice.InternalId != _voices[_currentEngine] || deviceId != engine.Device)
                    {
                        Logger.Instance.InfoFormat("Loading {0} voice '{1}' on device '{2}' on engine '{3}'",
                            Name, voice.InternalId, deviceId, _currentEngine);
 
                        // Initialise
                        if (_voices[_currentEngine] != null)    // Don't need to close it if it didn't already have a voice open.
                        {
                            // An instance that already has a voice open is closed and recreated
                            // before a new voice is opened on it.
                            ThrowIfError(engine.Close());
 
                            // Required to make use of an updated DAT file
                            ThrowIfError(engine.Create());
                        }
 
                        // Voices are always opened as 16 kHz mono.
                        ThrowIfError(engine.Open(voice.InternalId, BabTtsOpenModes.BabTtsMono16k));
 
                        // Store the voice name
                        _voices[_currentEngine] = voice.InternalId;
                        // Saving the voice name and device lets later chunks with the same pair
                        // reuse this instance.
                        engine.Device = (uint)deviceId;
                    }
                }
 
                // Set pitch and rate
                engine.SetSettings(BabTtsParam.BabTtsMeanPitch, (ushort)(50 + speechChunk.Pitch));       //Pitch range 50 - 150 >> -50 - + 50
 
                // Rate is between 30 and 199 - we have to scale 0..100 to 30..199
                engine.Speed = (ushort)(30 + (199 - 30) * speechChunk.Speed / 100);
 
                // Write or Speak
                if (speechChunk.WavStream != null)
                {
                    // A fresh temp path is used for each chunk, and the finally block removes the
                    // file whether or not the write succeeds.
                    string outputFileName = Path.GetTempFileName();
                    File.Delete(outputFileName);      // Software writes a blank file, so we need to delete it as Welderia doesn't overwrite blank files.
 
                    try
                    {
                        // The Write path uses the raw text without substitutions, and every byte
                        // the engine wrote, header included, is copied into WavStream.
                        ThrowIfError(engine.Write(speechChunk.Text, outputFileName, BabTtsWriteFlags.BabTtsSS_FILE | BabTtsWriteFlags.BabTtsAUDIO_8BIT_PLUS_WAVEFORMATEX));
 
                        var outputData = File.ReadAllBytes(outputFileName);
                        speechChunk.WavStream.Write(outputData, 0, outputData.Length);
                    }
                    finally
                    {
                        File.Delete(outputFileName);
                    }
                }
                else
                {
                    // Only the spoken path applies Standard substitutions. CharPositions is passed
                    // with the text.
                    string text = TextSubstitution.ApplySubstitutions(speechChunk.Text, TextSubstitutionType.Standard, speechChunk.CharPositions);
                    // Asynchronous speech returns at once, and the end arrives through OnEnd,
                    // which calls OnSpeakEnd and ends the queued chunk.
                    ThrowIfError(engine.Speak(text, BabTtsSpeakFlags.BabTtsPARSE_XML | BabTtsSpeakFlags.BabTtsASYNC));
                }
 
                // Start speaking
                return Task.FromResult(true);
            }
            catch
            {
                _chunkQueue.OnEnded();
                throw;
            }
        }
 
        /// <summary>
        /// The unit's dwPos is passed to the queue as the current character position.
        /// </summary>
        private int OnSpeakWord(BABTTSUNITINFO value)
        {
            _chunkQueue.OnCharacterPosition((int)value.dwPos);
            return 0;
        }
 
        /// <summary>
        /// Ends the current chunk in the shared queue when either instance finishes.
        /// </summary>
        private int OnSpeakEnd()
        {
            _chunkQueue.OnEnded();
            return 0;
        }
 
        /// <summary>
        /// Each instance is reset in turn. BabTtsUnknownReqId is ignored, but any other error
        /// throws and stops the loop before the second instance is reset.
        /// </summary>
        public void StopSpeaking()
        {
            foreach (var engine in _engines)
            {
                var retVal = engine.Reset();
                if (retVal != BabTtsError.BabTtsUnknownReqId)
                {
                    ThrowIfError(retVal);
                }
            }
        }
 
        /// <summary>
        /// Any result other than Ok becomes an ExternalException, with the enum name as its message
        /// and the numeric value as its error code.
        /// </summary>
        private void ThrowIfError(BabTtsError error)
        {
            if (error != BabTtsError.Ok)
            {
                throw new ExternalException(error.ToString(), (int)error);
            }
        }
 
        public void Dispose()
        {
            if (_engines != null)
            {
                foreach (var engine in _engines)
                {
                    engine.Dispose();
                }
            }
        }
 
        // Welderia can only speak on one device at a time, so we have two engines and switch between them
        private readonly string _license = "YOUR_WELDERIA_LICENSE";
        /// <summary>
        /// One slot per instance holding the name of the voice opened on it, where null means
        /// nothing has been opened yet.
        /// </summary>
        private readonly string[] _voices = new string[2];
        /// <summary>
        /// Changed only when the current instance doesn't match the chunk's voice or device, and
        /// starting at 1 means the first switch lands on instance 0.
        /// </summary>
        private int _currentEngine = 1;       // Toggled between 0 and 1 in every Talk
 
        public WelderiaSpeechEngine(string welderiaDir)
        {
            // The engine path and licence are set before the two instances are created.
            Helpers.AcaTTSPath = welderiaDir;
            Helpers.Bundle(_license);
 
            _engines = new BabTTS[2];
            _engines[0] = new BabTTS();
            _engines[1] = new BabTTS();
 
            _chunkQueue = new SpeechChunkQueue(Name);
 
            // Events for both instances are registered on the UI thread, and all of them feed the
            // one shared queue.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(delegate
            {
                foreach (var engine in _engines)
                {
                    engine.OnEnd += new BabTTS.EndHandler(OnSpeakEnd);
                    engine.OnWord += new BabTTS.WordHandler(OnSpeakWord);
                }
            }, false, InvokePriority.Send);
        }
    }
}
