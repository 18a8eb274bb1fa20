using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using NAudio.Wave;
using SpeechLib;
using SyreVan.Speech.SpeechEngines.Audio;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.SpeechEngines
{
    /// <summary>
    /// The voices of the operating system's speech engine (SAPI 5). Each chunk is spoken as SSML
    /// into a memory stream, and its audio is then played (or written) through the renderer with
    /// an event at each word.
    /// </summary>
    internal class Sapi5SpeechEngine : ISpeechEngine
    {
        private const string _engineId = "SAPI5";
        private const int _sampleRate = 22050;

        private SpVoice _voice;
        private Sapi5Renderer _renderer;
        private Task _speechTask;
        private readonly object _speechLock = new object();

        public string Id => _engineId;
        public int SortOrder => 4;
        public string Name => "SAPI 5";

        public IEnumerable<SpeechEngineCapabilities> Capabilities
        {
            get
            {
                yield return SpeechEngineCapabilities.ChangeSpeed;
                yield return SpeechEngineCapabilities.ChangePitch;
                yield return SpeechEngineCapabilities.ChangeVolume;
                yield return SpeechEngineCapabilities.WordEvents;
                yield return SpeechEngineCapabilities.ForceWordEvents;
                yield return SpeechEngineCapabilities.CreateWav;
                yield return SpeechEngineCapabilities.ChangeDevice;
            }
        }

        public IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder)
        {
            if (_voice == null)
                _voice = new SpVoice();
            if (_renderer == null)
                _renderer = new Sapi5Renderer(new WaveFormat(_sampleRate, 16, 1), Name);

            foreach (SpObjectToken token in _voice.GetVoices())
            {
                var name = token.GetAttribute("Name") ?? token.GetDescription();
                CultureInfo culture;
                try
                {
                    culture = new CultureInfo(int.Parse(token.GetAttribute("Language")?.Split(';')[0] ?? "", NumberStyles.HexNumber));
                }
                catch (Exception)
                {
                    Logger.Instance.WarnFormat("Unknown {0} language of voice '{1}': '{2}'", Name, name, token.GetAttribute("Language"));
                    continue;
                }

                var gender = token.GetAttribute("Gender") == "Male" ? VoiceGender.Male : token.GetAttribute("Gender") == "Female" ? VoiceGender.Female : VoiceGender.Unknown;
                var age = token.GetAttribute("Age") switch
                {
                    "Child" => VoiceAge.Child,
                    "Teen" => VoiceAge.Teenager,
                    "Adult" => VoiceAge.Adult,
                    "Senior" => VoiceAge.Senior,
                    _ => VoiceAge.Unknown,
                };

                yield return new SpeechEngineVoice(this, string.Empty, name, name + " - " + culture.DisplayName,
                    token.Id, token.Id, culture.Name, gender, age);
            }
        }

        public Task Speak(SpeechChunk speechChunk)
        {
            var queue = _renderer.Enqueue(speechChunk);
            try
            {
                var token = _voice.GetVoices().Cast<SpObjectToken>().FirstOrDefault(t => t.Id == speechChunk.Voice.InternalId)
                    ?? throw new InvalidOperationException($"{Name} voice '{speechChunk.Voice.InternalId}' is not installed");
                var callback = speechChunk.WavStream == null ? _renderer.WaveCallback : _renderer.WavFileCallback;
                var text = TextSubstitution.ApplySubstitutions(speechChunk.Text, TextSubstitutionType.Special, speechChunk.CharPositions);
                var xml = SSML.Create(text, speechChunk.Voice.LanguageCode, speechChunk.Pitch, speechChunk.Speed, true);

                return _speechTask = Task.Run(() =>
                {
                    lock (_speechLock)
                    {
                        var wordStarts = new List<KeyValuePair<int, int>>();
                        var stream = new SpMemoryStream();
                        stream.Format.Type = SpeechAudioFormatType.SAFT22kHz16BitMono;
                        _ISpeechVoiceEvents_WordEventHandler onWord = (streamNumber, streamPosition, characterPosition, length) =>
                            wordStarts.Add(new KeyValuePair<int, int>(Convert.ToInt32(streamPosition), characterPosition - SSML.HeaderLength));
                        _voice.Word += onWord;
                        try
                        {
                            _voice.Voice = token;
                            _voice.Volume = speechChunk.Volume;
                            _voice.AudioOutputStream = stream;
                            _voice.Speak(xml, SpeechVoiceSpeakFlags.SVSFIsXML);
                        }
                        catch (Exception e)
                        {
                            // The chunk still ends, with the audio made so far
                            Logger.Instance.ErrorFormat("{0} failed to speak: {1}", Name, e);
                        }
                        finally
                        {
                            _voice.Word -= onWord;
                        }
                        callback((byte[])stream.GetData(), wordStarts);
                    }
                });
            }
            catch
            {
                queue.OnEnded();
                throw;
            }
        }

        public void StopSpeaking()
        {
            _voice?.Speak(null, SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
            _speechTask?.Wait();
            _speechTask = null;
            _renderer?.Clear(true);
        }

        public void Dispose()
        {
            _renderer?.Dispose();
        }
    }
}
