/*
 * Receives CereVoice channel callbacks, each carrying one audio buffer and its transcription list,
 * and feeds the sample bytes to the playback or WAV-stream renderer provided by the base class.
 * Each buffer is split at word starts, so every piece carries the word marker of the word it
 * begins with, and word events follow the audio. The Abort flag is read and written under a lock
 * from any thread. When set, it drops further pieces, forces a stop entry and invokes the abort
 * callback.
 */
using System;
using System.Linq;
using NAudio.Wave;
using SyreVan.Speech.SpeechEngines.CereVoice;
using SyreVan.Speech.SpeechManager;
using AudioBuffer = SyreVan.Speech.SpeechEngines.CereVoice.AudioBuffer;
using ChannelCallback = cerevoice_eng.ChannelCallback;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    class CereVoiceRenderer : SpeechChunkRenderer<ChannelCallback>
    {
        private readonly object _lockObject = new object();
        private readonly Action _abortCallback;
        private bool _abort;

        public bool Abort
        {
            get
            {
                lock (_lockObject)
                {
                    return _abort;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    _abort = value;
                }
            }
        }

        public override ChannelCallback WaveCallback { get; }
        public override ChannelCallback WavFileCallback { get; }

        public CereVoiceRenderer(WaveFormat waveFormat, string name, Action abortCallback) : base(waveFormat, name)
        {
            // The delegates are created once here, so the same instances are handed out every time
            // the properties are read.
            WaveCallback = OnWaveOutput;
            WavFileCallback = OnWavFileOutput;
            _abortCallback = abortCallback;
        }

        private void OnWaveOutput(IntPtr abufp, IntPtr userdatap)
        {
            OnOutput(abufp, userdatap, _waveRenderer);
        }

        private void OnWavFileOutput(IntPtr abufp, IntPtr userdatap)
        {
            OnOutput(abufp, userdatap, _wavStreamRenderer);
        }
        private void OnOutput(IntPtr abufp, IntPtr userdatap, IRenderer renderer)
        {
            var buffer = new AudioBuffer(abufp);
            var sampleBytes = buffer.SampleBytes;
            var transcriptions = buffer.Transcriptions;
            // With fewer than two transcriptions there can be no phoneme followed by a word
            // marker, so the whole buffer goes out as one piece.
            if (transcriptions.Length < 2)
            {
                AddBuffer(renderer, sampleBytes, 0, sampleBytes.Length, GetWordMarkers(transcriptions));
            }
            else
            {
                var byteStart = 0;
                var transcriptionStart = 0;
                for (var i = 0; i < transcriptions.Length - 1; i++)
                {
                    // A cut is made where a non-silent phoneme is directly followed by a word
                    // marker, that is, at the start of the next word.
                    if (transcriptions[i].IsNonSilentPhoneme && transcriptions[i + 1].IsWordMarker)
                    {
                        // Start times SampleRate gives a sample index, which is doubled below to a
                        // byte offset for 16-bit samples. For example, Start 0.5 at 22050 Hz gives
                        // sample 11025, which is byte 22050.
                        var byteEnd = (int)(transcriptions[i + 1].Start * buffer.SampleRate);
                        var transcriptionsUntilHere = transcriptions.Skip(transcriptionStart).Take(i + 1 - transcriptionStart);
                        // Once aborted, the rest of this buffer is not split any further.
                        if (!AddBuffer(renderer, sampleBytes, byteStart * 2, byteEnd * 2, GetWordMarkers(transcriptionsUntilHere)))
                        {
                            break;
                        }
                        byteStart = byteEnd;
                        transcriptionStart = i + 1;
                    }
                }

                // Sends the remainder after the last cut, with the markers from transcriptionStart
                // on. AddBuffer drops it as well when aborted.
                AddBuffer(renderer, sampleBytes, byteStart * 2, sampleBytes.Length, GetWordMarkers(transcriptions.Skip(transcriptionStart)));
            }

            // A stop is queued either on the final buffer or on abort, so the renderer closes the
            // chunk in both cases.
            if (transcriptions.Any(t => t.IsFinal) || Abort)
            {
                renderer.AddStop();
            }

            if (Abort)
            {
                _abortCallback();
            }
        }

        /// <summary>
        /// Returns false without adding anything when Abort is set, which lets OnOutput stop
        /// splitting.
        /// </summary>
        private bool AddBuffer(IRenderer renderer, byte[] buffer, int start, int end, System.Collections.Generic.IEnumerable<int> wordEventMarkers)
        {
            var addBuffer = !Abort;
            if (addBuffer)
            {
                renderer.AddBuffer(buffer, start, end, wordEventMarkers);
            }
            return addBuffer;
        }
        private static int[] GetWordMarkers(System.Collections.Generic.IEnumerable<AudioBuffer.Transcription> transcriptions)
        {
            // Positions are shifted back by SSML.HeaderLength, so they count from the end of that
            // header.
            return transcriptions.Where(t => t.IsWordMarker).Select(t => t.GetWordMarker() - SSML.HeaderLength).ToArray();
        }
    }
}
