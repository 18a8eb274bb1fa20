/*
 * Copies a synthesised audio buffer out of native engine memory into managed objects. The
 * constructor reads the sample rate, copies the 16-bit samples as raw bytes and builds one
 * Transcription per transcription entry. Each Transcription reads its type, name and start and end
 * times, then sorts itself as a final mark, a word marker or a non-silent phoneme.
 */
using System;
using System.Linq;

namespace SyreVan.Speech.SpeechEngines.CereVoice
{
    internal class AudioBuffer
    {
        public AudioBuffer(IntPtr handle)
        {
            var abufH = new SWIGTYPE_p_CPRC_abuf(handle, false);
            SampleRate = cerevoice_eng.CPRC_abuf_wav_srate(abufH);
            int num_samples = cerevoice_eng.CPRC_abuf_wav_sz(abufH);
            // Each sample is a short, so the byte array is twice the sample count; for example,
            // 22050 samples give 44100 bytes.
            SampleBytes = new byte[num_samples * 2];
            System.Runtime.InteropServices.Marshal.Copy(SWIGTYPE_p_short.getCPtr(cerevoice_eng.CPRC_abuf_wav_data(abufH)).Handle, SampleBytes, 0, SampleBytes.Length);
            Transcriptions = Enumerable.Range(0, cerevoice_eng.CPRC_abuf_trans_sz(abufH))
                .Select(i => new Transcription(cerevoice_eng.CPRC_abuf_get_trans(abufH, i)))
                .ToArray() ;
        }

        public int SampleRate { get; }

        public byte[] SampleBytes { get; }

        public Transcription[] Transcriptions { get; }

        public class Transcription
        {
            public Transcription(SWIGTYPE_p_CPRC_abuf_trans handle)
            {
                Type = cerevoice_eng.CPRC_abuf_trans_type(handle);
                Name = cerevoice_eng.CPRC_abuf_trans_name(handle);
                Start = cerevoice_eng.CPRC_abuf_trans_start(handle);
                End = cerevoice_eng.CPRC_abuf_trans_end(handle);
            }

            public CPRC_ABUF_TRANS_TYPE Type { get; }
            public string Name { get; }

            /// <summary>
            /// Start time in seconds
            /// </summary>
            public float Start { get; }

            /// <summary>
            /// End time in seconds
            /// </summary>
            public float End { get; }

            public bool IsFinal => Type == CPRC_ABUF_TRANS_TYPE.CPRC_ABUF_TRANS_MARK && Name == "cprc_final";

            public bool IsWordMarker => Type == CPRC_ABUF_TRANS_TYPE.CPRC_ABUF_TRANS_MARK && Name.StartsWith("cptk");

            public bool IsNonSilentPhoneme => Type == CPRC_ABUF_TRANS_TYPE.CPRC_ABUF_TRANS_PHONE && Name != "sil";

            public int GetWordMarker()
            {
                if (!IsWordMarker)
                    throw new InvalidOperationException("Not a word marker");

                // Skips the part before the first underscore and parses every later part as an
                // int, returning the first; "cptk_12" gives 12, a later non-numeric part throws
                // FormatException, and a name with no underscore throws IndexOutOfRangeException.
                return Name.Split('_')
                    .Skip(1)
                    .Select(int.Parse)
                    .ToArray()[0];
            }

        }
    }
}
