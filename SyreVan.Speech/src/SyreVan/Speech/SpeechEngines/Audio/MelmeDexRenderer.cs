/*
 * Adapts MelmeDex sample callbacks to the shared renderers. Each non-null array of 16-bit samples
 * becomes a byte buffer with no word events, and a null array becomes a stop entry.
 */
using System;
using System.Linq;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;
using TonicStandard;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    class MelmeDexRenderer : SpeechChunkRenderer<SpeakCallback>
    {
        public MelmeDexRenderer(int sampleRate) : base(new WaveFormat(sampleRate, 16, 1), "MelmeDex")
        {
            WaveCallback = (samples, offset, length) => OnOutput(samples, offset, length, _waveRenderer);
            WavFileCallback = (samples, offset, length) => OnOutput(samples, offset, length, _wavStreamRenderer);
        }

        public override SpeakCallback WaveCallback { get; }
        public override SpeakCallback WavFileCallback { get; }

        private static void OnOutput(short[] samples, int offset, int length, IRenderer renderer)
        {
            // A null sample array marks the end of speech.
            if (samples == null)
            {
                renderer.AddStop();
            }
            else
            {
                // Offset and length count shorts, so both are doubled to get bytes. For example,
                // offset 10 and length 100 copy source bytes 20 to 219 into a 200-byte buffer.
                var buffer = new byte[length * 2];
                Buffer.BlockCopy(samples, offset * 2, buffer, 0, buffer.Length);
                renderer.AddBuffer(buffer, 0, buffer.Length, Enumerable.Empty<int>());
            }
        }
    }
}
