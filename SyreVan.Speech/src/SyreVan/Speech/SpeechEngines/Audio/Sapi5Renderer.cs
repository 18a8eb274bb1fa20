using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.Wave;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    /// <summary>
    /// Hands the audio of one spoken chunk to the renderer, cut where each word starts so that
    /// the word's event is raised as its audio is reached.
    /// </summary>
    class Sapi5Renderer : SpeechChunkRenderer<Sapi5Renderer.AudioCallback>
    {
        /// <summary>The audio, and the word starts in it: byte offset and position in the text.</summary>
        public delegate void AudioCallback(byte[] audio, IList<KeyValuePair<int, int>> wordStarts);

        public Sapi5Renderer(WaveFormat waveFormat, string name) : base(waveFormat, name)
        {
            WaveCallback = (audio, wordStarts) => OnOutput(audio, wordStarts, _waveRenderer);
            WavFileCallback = (audio, wordStarts) => OnOutput(audio, wordStarts, _wavStreamRenderer);
        }

        public override AudioCallback WaveCallback { get; }
        public override AudioCallback WavFileCallback { get; }

        private static void OnOutput(byte[] audio, IList<KeyValuePair<int, int>> wordStarts, IRenderer renderer)
        {
            var start = 0;
            var markers = new int[0];
            foreach (var word in wordStarts.OrderBy(w => w.Key))
            {
                var end = Math.Min(Math.Max(word.Key, start), audio.Length) & ~1;
                if (end > start || markers.Length > 0)
                    renderer.AddBuffer(audio, start, end, markers);
                markers = new[] { word.Value };
                start = end;
            }
            renderer.AddBuffer(audio, start, audio.Length, markers);
            renderer.AddStop();
        }
    }
}
