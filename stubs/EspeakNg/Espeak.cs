/*
 * Not a stand-in of its own: the speech synthesis that the stand-ins for the OS speech engine
 * (Interop.SpeechLib) and the vendors' engines (VENET's VETts, BriteNia's BabTTS) hand on to.
 * It calls Debian's eSpeak NG library (package libespeak-ng1), which makes the audio and reports
 * where each word starts. The library keeps one state per process, so every call takes one lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace EspeakNg
{
    /// <summary>A voice the library offers.</summary>
    public class EspeakVoice
    {
        public string Name { get; set; }
        public string Language { get; set; }
        public string Identifier { get; set; }
        /// <summary>0 none, 1 male, 2 female.</summary>
        public int Gender { get; set; }
        public int Age { get; set; }
    }

    /// <summary>The start of one word: its index in the text and the sample it starts at.</summary>
    public struct EspeakWord
    {
        public int TextIndex;
        public int Sample;
    }

    public static class Espeak
    {
        private const string Library = "libespeak-ng.so.1";
        private static readonly object _lock = new object();
        private static int _sampleRate;
        private static SynthCallback _callback;
        private static Func<short[], List<EspeakWord>, bool> _onAudio;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SynthCallback(IntPtr wav, int numSamples, IntPtr events);

        [StructLayout(LayoutKind.Sequential)]
        private struct Event
        {
            public int Type;
            public uint UniqueIdentifier;
            public int TextPosition;
            public int Length;
            public int AudioPosition;
            public int Sample;
            public IntPtr UserData;
            public IntPtr Id;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Voice
        {
            public IntPtr Name;
            public IntPtr Languages;
            public IntPtr Identifier;
            public byte Gender;
            public byte Age;
            public byte Variant;
            public byte XX1;
            public int Score;
            public IntPtr Spare;
        }

        private const int EventListTerminated = 0;
        private const int EventWord = 1;
        private const int AudioOutputSynchronous = 2;
        private const int PosCharacter = 1;
        private const uint CharsUtf8 = 1;
        private const uint Ssml = 0x10;
        private const int ParamRate = 1;
        private const int ParamVolume = 2;
        private const int ParamPitch = 3;

        [DllImport(Library)] private static extern int espeak_Initialize(int output, int bufLength, string path, int options);
        [DllImport(Library)] private static extern void espeak_SetSynthCallback(SynthCallback callback);
        [DllImport(Library)] private static extern IntPtr espeak_ListVoices(IntPtr voiceSpec);
        [DllImport(Library)] private static extern int espeak_SetVoiceByProperties(ref Voice voiceSpec);
        [DllImport(Library)] private static extern int espeak_SetParameter(int parameter, int value, int relative);
        [DllImport(Library)] private static extern int espeak_Synth(byte[] text, UIntPtr size, uint position, int positionType, uint endPosition, uint flags, IntPtr uniqueIdentifier, IntPtr userData);
        [DllImport(Library)] private static extern int espeak_Synchronize();

        /// <summary>Samples per second of the audio made (16-bit mono).</summary>
        public static int SampleRate
        {
            get
            {
                lock (_lock)
                {
                    Initialise();
                    return _sampleRate;
                }
            }
        }

        private static void Initialise()
        {
            if (_sampleRate > 0)
                return;
            var sampleRate = espeak_Initialize(AudioOutputSynchronous, 0, null, 0);
            if (sampleRate <= 0)
                throw new InvalidOperationException("eSpeak NG could not start (is espeak-ng-data installed?)");
            _callback = OnSynth;
            espeak_SetSynthCallback(_callback);
            _sampleRate = sampleRate;
        }

        public static IReadOnlyList<EspeakVoice> ListVoices()
        {
            lock (_lock)
            {
                Initialise();
                var result = new List<EspeakVoice>();
                var list = espeak_ListVoices(IntPtr.Zero);
                for (var i = 0; ; i++)
                {
                    var item = Marshal.ReadIntPtr(list, i * IntPtr.Size);
                    if (item == IntPtr.Zero)
                        break;
                    var voice = Marshal.PtrToStructure<Voice>(item);
                    // languages: a priority byte, then the language name, repeated
                    result.Add(new EspeakVoice
                    {
                        Name = Marshal.PtrToStringUTF8(voice.Name),
                        Language = Marshal.PtrToStringUTF8(voice.Languages + 1),
                        Identifier = Marshal.PtrToStringUTF8(voice.Identifier),
                        Gender = voice.Gender,
                        Age = voice.Age,
                    });
                }
                return result;
            }
        }

        /// <summary>
        /// Speaks the text with the voice nearest to the language, gender (0 any, 1 male, 2 female)
        /// and age. Rate is in words per minute (80-450), pitch 0-100, volume 0-200. Each piece of
        /// audio is handed to onAudio with the words starting in it; onAudio returns false to stop.
        /// Returns false when stopped.
        /// </summary>
        public static bool Synthesize(string text, bool ssml, string language, int gender, int age, int rate, int pitch, int volume, Func<short[], List<EspeakWord>, bool> onAudio)
        {
            lock (_lock)
            {
                Initialise();
                var languagePtr = Marshal.StringToCoTaskMemUTF8(language ?? "en");
                try
                {
                    var spec = new Voice { Languages = languagePtr, Gender = (byte)gender, Age = (byte)age };
                    espeak_SetVoiceByProperties(ref spec);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(languagePtr);
                }
                espeak_SetParameter(ParamRate, Math.Clamp(rate, 80, 450), 0);
                espeak_SetParameter(ParamPitch, Math.Clamp(pitch, 0, 100), 0);
                espeak_SetParameter(ParamVolume, Math.Clamp(volume, 0, 200), 0);

                var bytes = Encoding.UTF8.GetBytes(text + "\0");
                _onAudio = onAudio;
                _stopped = false;
                try
                {
                    espeak_Synth(bytes, (UIntPtr)bytes.Length, 0, PosCharacter, 0, CharsUtf8 | (ssml ? Ssml : 0), IntPtr.Zero, IntPtr.Zero);
                    espeak_Synchronize();
                }
                finally
                {
                    _onAudio = null;
                }
                return !_stopped;
            }
        }

        private static bool _stopped;

        private static int OnSynth(IntPtr wav, int numSamples, IntPtr events)
        {
            var words = new List<EspeakWord>();
            for (var e = events; ; e += Marshal.SizeOf<Event>())
            {
                var ev = Marshal.PtrToStructure<Event>(e);
                if (ev.Type == EventListTerminated)
                    break;
                if (ev.Type == EventWord)
                    words.Add(new EspeakWord { TextIndex = ev.TextPosition - 1, Sample = ev.Sample });
            }

            var samples = new short[wav == IntPtr.Zero ? 0 : numSamples];
            if (samples.Length > 0)
                Marshal.Copy(wav, samples, 0, samples.Length);
            if (_stopped || _onAudio == null)
                return 1;
            if (samples.Length == 0 && words.Count == 0)
                return 0;
            if (!_onAudio(samples, words))
            {
                _stopped = true;
                return 1;
            }
            return 0;
        }
    }
}
