/*
 * Stand-in for the Vocalizer text-to-speech engine that VENET's VETts wrapper drives (the vendor's
 * native engine and its voice data can't be had). It keeps the wrapper's calls: it reads voice
 * descriptions from the data folders given to ve_ttsInitialize (files *.voice, lines key=value:
 * name, language, tlw, type, age, locale), and ve_ttsProcessText2Speech makes 16-bit 22050 Hz
 * audio from the text through eSpeak NG, hands it to the output callback in fixed-size buffers
 * with a word mark (byte offset in the UTF-16 text, sample number) for each word, then sends the
 * "speech done" message. Escape sequences (ESC \...\) in the text are obeyed as silent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EspeakNg;

namespace VENET
{
    /// <summary>
    /// Keeps engine classes and instances in one static table keyed by counting handles, so a
    /// handle stays valid until freed and a handle of the wrong kind reads as invalid.
    /// ve_ttsInitialize builds a class from voice files, ve_ttsOpen makes an instance of it, and
    /// ve_ttsSetParamList sets its voice, pitch, rate and word marks. tts_setOutDevice must give
    /// the callback before ve_ttsProcessText2Speech, which otherwise reports a wrong state.
    /// Synthesis runs in the caller's thread, and ve_ttsStop from another thread sets a flag that
    /// ends it at the next chunk. A stop skips the padded last buffer but still sends speech done,
    /// and a stop made before the call is lost because the call clears the flag.
    /// </summary>
    public class VETts
    {
        public const int NUAN_MAX_INFO_VERSION_LEN = 64;
        public const int NUAN_SPEECH_RESOURCE_NAME_LEN = 128;

        private const int _bufferSamples = 2048;
        private static readonly Dictionary<IntPtr, object> _handles = new Dictionary<IntPtr, object>();
        private static long _nextHandle;

        private VE_OUTPUTDEVICE _outputDevice;

        private class VoiceData
        {
            public string Name, Language, Tlw, Type, Age, Locale;
        }

        private class EngineClass
        {
            public List<VoiceData> Voices = new List<VoiceData>();
        }

        private class Instance
        {
            public EngineClass Class;
            public VoiceData Voice;
            public ushort Pitch = 100, Rate = 100, WordMarks;
            public volatile bool Stop;
        }

        private static IntPtr NewHandle(object target)
        {
            lock (_handles)
            {
                var handle = new IntPtr(++_nextHandle);
                _handles.Add(handle, target);
                return handle;
            }
        }

        private static T Get<T>(IntPtr handle) where T : class
        {
            lock (_handles)
            {
                return _handles.TryGetValue(handle, out var target) ? target as T : null;
            }
        }

        private static NUAN_ERROR Free<T>(IntPtr handle) where T : class
        {
            lock (_handles)
            {
                return Get<T>(handle) != null && _handles.Remove(handle) ? NUAN_ERROR.NUAN_OK : NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            }
        }

        public NUAN_ERROR ve_ttsInitialize(string[] dataDirectories, out IntPtr hTtsClass)
        {
            hTtsClass = IntPtr.Zero;
            var engineClass = new EngineClass();
            foreach (var directory in dataDirectories ?? new string[0])
            {
                if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                    return NUAN_ERROR.NUAN_E_NOTFOUND;
                foreach (var file in Directory.EnumerateFiles(directory, "*.voice", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var fields = File.ReadAllLines(file).Select(l => l.Split('=', 2)).Where(p => p.Length == 2)
                        .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
                    string Field(string key) => fields.TryGetValue(key, out var value) ? value : string.Empty;
                    engineClass.Voices.Add(new VoiceData
                    {
                        Name = Field("name"), Language = Field("language"), Tlw = Field("tlw"),
                        Type = Field("type"), Age = Field("age"), Locale = Field("locale"),
                    });
                }
            }
            hTtsClass = NewHandle(engineClass);
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR ve_ttsOpen(IntPtr hTtsClass, out IntPtr hTtsInst)
        {
            hTtsInst = IntPtr.Zero;
            var engineClass = Get<EngineClass>(hTtsClass);
            if (engineClass == null)
                return NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            hTtsInst = NewHandle(new Instance { Class = engineClass });
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR ve_ttsGetLanguageList(IntPtr hTtsClass, out VE_LANGUAGE[] languages)
        {
            languages = null;
            var engineClass = Get<EngineClass>(hTtsClass);
            if (engineClass == null)
                return NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            languages = engineClass.Voices.GroupBy(v => v.Language)
                .Select(g => new VE_LANGUAGE { szLanguage = g.Key, szLanguageTLW = g.First().Tlw, szVersion = "1.0" })
                .ToArray();
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR ve_ttsGetVoiceList(IntPtr hTtsClass, string language, out VE_VOICEINFO[] voices)
        {
            voices = null;
            var engineClass = Get<EngineClass>(hTtsClass);
            if (engineClass == null)
                return NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            voices = engineClass.Voices.Where(v => v.Language == language)
                .Select(v => new VE_VOICEINFO { szVersion = "1.0", szLanguage = v.Language, szVoiceName = v.Name, szVoiceAge = v.Age, szVoiceType = v.Type })
                .ToArray();
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR ve_ttsSetParamList(IntPtr hTtsInst, VE_PARAM[] parameters)
        {
            var instance = Get<Instance>(hTtsInst);
            if (instance == null)
                return NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            foreach (var parameter in parameters)
            {
                switch (parameter.eID)
                {
                    case VE_PARAMID.VPI_VOICE_NAME_EX2:
                        var voice = instance.Class.Voices.FirstOrDefault(v => v.Name == parameter.szStringValue);
                        if (voice == null)
                            return NUAN_ERROR.NUAN_E_NOTFOUND;
                        instance.Voice = voice;
                        break;
                    case VE_PARAMID.VPI_PITCH:
                        if (parameter.usValue < 50 || parameter.usValue > 200)
                            return NUAN_ERROR.NUAN_E_INVALIDARG;
                        instance.Pitch = parameter.usValue;
                        break;
                    case VE_PARAMID.VPI_SPEECH_RATE:
                        if (parameter.usValue < 50 || parameter.usValue > 400)
                            return NUAN_ERROR.NUAN_E_INVALIDARG;
                        instance.Rate = parameter.usValue;
                        break;
                    case VE_PARAMID.VPI_WORD_MARK:
                        instance.WordMarks = parameter.usValue;
                        break;
                }
            }
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR tts_setOutDevice(VE_OUTPUTDEVICE outputDevice)
        {
            _outputDevice = outputDevice;
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR ve_ttsProcessText2Speech(IntPtr hTtsInst, VE_TEXTFORMAT format, string text)
        {
            var instance = Get<Instance>(hTtsInst);
            if (instance == null)
                return NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            if (instance.Voice == null || _outputDevice == null)
                return NUAN_ERROR.NUAN_E_WRONG_STATE;
            instance.Stop = false;

            // Escape sequences are control codes, not text: leave them out, keeping each character's
            // index in the text given
            var spoken = new StringBuilder();
            var sourceIndex = new List<int>();
            var escapes = Regex.Matches(text, @"\x1B\\[^\\]*\\").Cast<Match>().ToList();
            for (var i = 0; i < text.Length; i++)
            {
                var escape = escapes.FirstOrDefault(m => m.Index == i);
                if (escape != null)
                {
                    i += escape.Length - 1;
                    spoken.Append(' ');
                    sourceIndex.Add(i);
                    continue;
                }
                spoken.Append(text[i]);
                sourceIndex.Add(i);
            }

            var pending = new List<short>();
            var marks = new List<VE_MARKINFO>();
            var sent = 0;
            void Send(bool all)
            {
                while (pending.Count >= _bufferSamples || (all && pending.Count > 0))
                {
                    var count = Math.Min(_bufferSamples, pending.Count);
                    var buffer = new byte[count * 2];
                    Buffer.BlockCopy(pending.ToArray(), 0, buffer, 0, buffer.Length);
                    pending.RemoveRange(0, count);
                    var bufferMarks = marks.Where(m => m.cntDestPos < sent + count).ToArray();
                    marks.RemoveAll(m => m.cntDestPos < sent + count);
                    sent += count;
                    _outputDevice(hTtsInst, VE_MSG.VE_MSG_OUTBUFDONE, 0, new VE_OUTDATA
                    {
                        eAudioFormat = VE_AUDIOFORMAT.VE_16LINEAR,
                        cntPcmBufLen = buffer.Length,
                        pOutPcmBuf = buffer,
                        cntMrkListLen = bufferMarks.Length,
                        pMrkList = bufferMarks.Length == 0 ? null : bufferMarks,
                    });
                }
            }

            var voice = instance.Voice;
            var gender = voice.Type == "Male" ? 1 : voice.Type == "Female" ? 2 : 0;
            var completed = Espeak.Synthesize(spoken.ToString(), format == VE_TEXTFORMAT.VE_SSML_TEXT, voice.Locale, gender, 0,
                175 * instance.Rate / 100, 50 * instance.Pitch / 100, 100, (samples, words) =>
                {
                    if (instance.Stop)
                        return false;
                    if (instance.WordMarks != 0)
                    {
                        foreach (var word in words.Where(w => w.TextIndex >= 0 && w.TextIndex < sourceIndex.Count))
                            marks.Add(new VE_MARKINFO { eMrkType = VE_MARKTYPE.VE_MARKWORD, cntSrcPos = (uint)(sourceIndex[word.TextIndex] * 2), cntDestPos = (uint)word.Sample });
                    }
                    pending.AddRange(samples);
                    Send(false);
                    return !instance.Stop;
                });
            if (completed && !instance.Stop)
            {
                // The last buffer is filled up with silence: every buffer has the same length
                pending.AddRange(new short[(_bufferSamples - pending.Count % _bufferSamples) % _bufferSamples]);
                Send(true);
            }
            _outputDevice(hTtsInst, VE_MSG.VE_MSPEECHDONE, 0, new VE_OUTDATA { eAudioFormat = VE_AUDIOFORMAT.VE_16LINEAR });
            return completed && !instance.Stop ? NUAN_ERROR.NUAN_OK : NUAN_ERROR.NUAN_E_USERSTOP;
        }

        public NUAN_ERROR ve_ttsStop(IntPtr hTtsInst)
        {
            var instance = Get<Instance>(hTtsInst);
            if (instance == null)
                return NUAN_ERROR.NUAN_E_INVALIDHANDLE;
            instance.Stop = true;
            return NUAN_ERROR.NUAN_OK;
        }

        public NUAN_ERROR ve_ttsClose(IntPtr hTtsInst)
        {
            return Free<Instance>(hTtsInst);
        }

        public NUAN_ERROR ve_ttsUnInitialize(IntPtr hTtsClass)
        {
            return Free<EngineClass>(hTtsClass);
        }
    }
}
