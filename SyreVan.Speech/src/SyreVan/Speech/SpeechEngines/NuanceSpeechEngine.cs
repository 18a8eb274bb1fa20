/*
 * Wraps the VETts native text-to-speech API as an ISpeechEngine. GetVoices lazily creates the
 * renderer and the native class and instance handles, then lists voices for each language. Speak
 * and StopSpeaking use those objects, so GetVoices must run before them. Speak queues the chunk
 * with the renderer, loads the voice only when it changes, sets pitch, rate and word marks,
 * chooses the live or wave-file callback, and runs synthesis on a pool thread. StopSpeaking halts
 * and awaits that work, then clears the renderer, and Dispose closes the instance before it
 * releases the class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using NAudio.Wave;
using SyreVan.Speech.SpeechEngines.Audio;
using VENET;
using static SyreVan.Logger;

namespace SyreVan.Speech.SpeechEngines
{
    // http://nuance.com/onecms/groups/public/@specialty_no/documents/website_content/nea_94237_v4_downld_ds_sdk_v30_c_mobile.pdf
    // https://www.nuance.com/asset/cy/iws-cds.pdf
    internal class NuanceSpeechEngine : ISpeechEngine, IDisposable
    {
        /// <summary>
        /// Folder passed to ve_ttsInitialize. It is static and must be set before GetVoices first
        /// opens the engine; the factory sets it just before construction.
        /// </summary>
        public static string NuancePath;

        public string Id => _engineId;
        public int SortOrder => 2;
        public string Name => "Nuance 3.0";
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

        // ReSharper disable InconsistentNaming
        private const string _engineId = "NUANCE";
        private NuanceRenderer _renderer;
        private VETts _tts;
        /// <summary>
        /// These handles are filled by ve_ttsInitialize and ve_ttsOpen and stay IntPtr.Zero until
        /// GetVoices first runs. Dispose relies on that to skip closing them.
        /// </summary>
        private IntPtr _class;
        private IntPtr _instance;
        /// <summary>
        /// Internal id of the voice last loaded into _instance, so Speak reloads a voice only when
        /// a chunk asks for a different one.
        /// </summary>
        private string _selectedVoice;
        /// <summary>
        /// Latest synthesis task, kept so StopSpeaking can wait for it after ve_ttsStop.
        /// </summary>
        private Task _speechTask;
        // ReSharper restore InconsistentNaming

        private static void ThrowIfError(NUAN_ERROR error)
        {
            // Any result other than NUAN_OK becomes an ExternalException whose message is the enum
            // name and whose error code is its numeric value.
            if (error != NUAN_ERROR.NUAN_OK)
                throw new ExternalException(error.ToString(), (int) error);
        }

        public IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder)
        {
            if (_renderer == null)
                _renderer = new NuanceRenderer(new WaveFormat(22050, 1), Name);

            // The native class and instance are opened once. The local tts is stored in _tts only
            // after both calls succeed, so a failure leaves _tts null and the next call tries
            // again.
            if (_tts == null)
            {
                var tts = new VETts();
                ThrowIfError(tts.ve_ttsInitialize(new[] {NuancePath}, out _class));
                try
                {
                    ThrowIfError(tts.ve_ttsOpen(_class, out _instance));
                }
                catch
                {
                    tts.ve_ttsUnInitialize(_class);
                    _class = IntPtr.Zero;
                    _instance = IntPtr.Zero;
                    throw;
                }
                _tts = tts;
            }

            ThrowIfError(_tts.ve_ttsGetLanguageList(_class, out VE_LANGUAGE[] languages));
            foreach (var language in languages)
            {
                var languageCode = NuanceVoices.GetLanguageCode(language.szLanguageTLW);
                // Languages with no known code are logged and skipped, so none of their voices are
                // listed.
                if (languageCode == null)
                {
                    Instance.WarnFormat("Unknown {0} language: '{1}'", Name, language.szLanguageTLW);
                    continue;
                }

                ThrowIfError(_tts.ve_ttsGetVoiceList(_class, language.szLanguage, out VE_VOICEINFO[] voices));
                foreach (var voiceInfo in voices)
                {
                    // Voices need to be selected on an exact match (ve_ttsSetParamList is very picky about these strings),
                    // but "common names" are unique only on their own
                    var voiceShortName = voiceInfo.szVoiceName;
                    var voiceDesc = voiceInfo.szLanguage;
                    // A name ending in "-Ml" loses that suffix for display and gets "
                    // Multilingual" added to its description, so "X-Ml" shows as "X". The full
                    // name is kept as the internal id because selection needs the exact string.
                    if (voiceShortName.EndsWith("-Ml"))
                    {
                        voiceShortName = voiceInfo.szVoiceName.Substring(0, voiceInfo.szVoiceName.Length - 3);
                        voiceDesc += " Multilingual";
                    }

                    // Only the exact strings "Male", "Female" and "Adult" map to a gender or age;
                    // any other value becomes Unknown.
                    yield return new SpeechEngineVoice(this,
                        "Vocalizer_" + voiceShortName,
                        voiceShortName,
                        voiceShortName + " - " + voiceDesc,
                        voiceInfo.szVoiceName, // e.g. Daniel-Eloquence-1
                        voiceInfo.szVoiceName, // e.g. Daniel-Eloquence-1
                        languageCode,
                        voiceInfo.szVoiceType == "Male" ? VoiceGender.Male : voiceInfo.szVoiceType == "Female" ? VoiceGender.Female : VoiceGender.Unknown,
                        voiceInfo.szVoiceAge == "Adult" ? VoiceAge.Twenties : VoiceAge.Unknown);
                }
            }
        }

        public Task Speak(SpeechManager.SpeechChunk speechChunk)
        {
            // The chunk is queued with the renderer before any native call. If anything below
            // throws before the task is returned, OnEnded releases that queue entry and the error
            // is rethrown.
            var queue = _renderer.Enqueue(speechChunk);
            try
            {
                var voiceFullName = speechChunk.Voice.InternalId; // e.g. Daniel-Eloquence-1
                // _selectedVoice is updated only after ve_ttsSetParamList succeeds, so a failed
                // load is tried again on the next chunk.
                if (voiceFullName != _selectedVoice)
                {
                    Instance.InfoFormat("Loading {0} voice '{1}'", Name, voiceFullName);
                    ThrowIfError(_tts.ve_ttsSetParamList(_instance, new[]
                    {
                        new VE_PARAM(VE_PARAMID.VPI_VOICE_NAME, ""),
                        new VE_PARAM(VE_PARAMID.VPI_VOICE_NAME_EX2, voiceFullName),
                        new VE_PARAM(VE_PARAMID.VPI_VDATA_DIR, ""),
                    }));

                    _selectedVoice = voiceFullName;
                }

                // Pitch and rate are sent on every call through ChunkRangeToNuance. Word marks are
                // switched on each time as well.
                ThrowIfError(_tts.ve_ttsSetParamList(_instance, new[]
                {
                    new VE_PARAM(VE_PARAMID.VPI_PITCH, ChunkRangeToNuance(speechChunk.Pitch)),
                    new VE_PARAM(VE_PARAMID.VPI_SPEECH_RATE, ChunkRangeToNuance(speechChunk.Speed)),
                    new VE_PARAM(VE_PARAMID.VPI_WORD_MARK, (ushort)1),
                }));

                // A chunk without a WavStream is played through WaveCallback; otherwise the audio
                // goes to WavFileCallback.
                ThrowIfError(_tts.tts_setOutDevice(speechChunk.WavStream == null ? _renderer.WaveCallback : _renderer.WavFileCallback));

                var text = string.Empty;
                var speakText = speechChunk.Text;
                var charPosList = new List<int>();
                // Lowercasing applies only when the text is a single character after trimming, and
                // only for language codes starting with "en" or "fi".
                if (speakText.Trim().Length == 1)
                {
                    // Nuance does not pronounce capitalized letters the same as lower case
                    // See Lanugage Education section of "Nuance VPD 5500 Language Reference Manual"
                    if (speechChunk.Voice.LanguageCode.StartsWith("en") || speechChunk.Voice.LanguageCode.StartsWith("fi"))
                        speakText = speakText.ToLower();
                }

                // Builds the text sent to the engine. For each character of that text, charPosList
                // records the index in speakText it came from.
                for (var i = 0; i < speakText.Length; i++)
                {
                    var c = speakText[i];
                    switch (c)
                    {
                        case '/':
                            // Each slash is replaced by this escape-tagged sequence, and every
                            // character of the sequence maps back to the slash's index. For
                            // example, "a/b" gives 0, then 1 repeated for the sequence's length,
                            // then 2.
                            var s = "\u001B\\readmode=char\\/\u001B\\rst\\";
                            text += s;
                            foreach (var unused in s)
                                charPosList.Add(i);
                            break;

                        default:
                            text += c;
                            charPosList.Add(i);
                            break;
                    }
                }

                // Get actual Unicode position
                charPosList.Add(speakText.Length);
                // CharPositions gets one entry per byte of the UTF-16 text. For byte offset i, the
                // number of characters decoded from the first i bytes indexes charPosList. The
                // speakText.Length entry added above covers a count that reaches the end of the
                // text.
                var byteChars = Encoding.Unicode.GetBytes(text);
                for (var i = 0; i < byteChars.Length; i++)
                {
                    var pos = Encoding.Unicode.GetCharCount(byteChars, 0, i);
                    speechChunk.CharPositions.Add(charPosList[pos]);
                }

                // Synthesis blocks, so it runs on a pool thread. The returned task is also stored
                // in _speechTask for StopSpeaking.
                return _speechTask = Task.Run(() =>
                {
                    var error = _tts.ve_ttsProcessText2Speech(_instance, VE_TEXTFORMAT.VTF_TEXT, text);
                    // NUAN_E_USERSTOP ends the task normally; any other error faults it through
                    // ThrowIfError.
                    if (error == NUAN_ERROR.NUAN_E_USERSTOP)
                        return;
                    ThrowIfError(error);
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
            // The stop request is sent before waiting on the task, and the renderer is cleared
            // only after that task has finished, so synthesis is no longer feeding it.
            _tts.ve_ttsStop(_instance);
            _speechTask?.Wait();
            _speechTask = null;
            _renderer.Clear();
        }

        private ushort ChunkRangeToNuance(int value)
        {
            // Values above 50 are scaled by 1.5 and others by 1.0, then 50 is added: 40 gives 90,
            // 50 gives 100 and 60 gives 140.
            var scale = value > 50 ? 1.5 : 1.0;
            return (ushort)Math.Round(50 + value * scale);
        }

        public void Dispose()
        {
            _renderer?.Dispose();
            // Handles still at IntPtr.Zero, as when GetVoices never ran, are skipped. The instance
            // is closed before the class that opened it is uninitialized.
            if (_instance != IntPtr.Zero)
                ThrowIfError(_tts.ve_ttsClose(_instance));
            if (_class != IntPtr.Zero)
                ThrowIfError(_tts.ve_ttsUnInitialize(_class));
        }
    }
}
