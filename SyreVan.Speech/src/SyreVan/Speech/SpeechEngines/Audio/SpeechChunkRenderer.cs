/*
 * Base class for the engine renderers. It owns one device-playback renderer and one WAV-stream
 * renderer, and exposes engine-specific callbacks of type T that write into them. Enqueue sends a
 * chunk to the stream renderer when the chunk has a WavStream, and otherwise to playback.
 */
using System;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    abstract class SpeechChunkRenderer<T> : IDisposable
    {
        protected readonly WaveRenderers _waveRenderer;
        protected readonly WavStreamRenderer _wavStreamRenderer;
        public abstract T WaveCallback { get; }
        public abstract T WavFileCallback { get; }

        public SpeechChunkRenderer(WaveFormat waveFormat, string name)
        {
            _waveRenderer = new WaveRenderers(waveFormat, name);
            _wavStreamRenderer = new WavStreamRenderer(waveFormat, name);
        }

        public SpeechChunkQueue Enqueue(SpeechChunk speechChunk)
        {
            var renderer = speechChunk.WavStream == null ? (IRenderer)_waveRenderer : _wavStreamRenderer;
            return renderer.Enqueue(speechChunk);
        }

        /// <summary>
        /// Only the playback renderer is cleared; audio already written to WAV streams is left as
        /// it is.
        /// </summary>
        public void Clear(bool resetNowPlaying = false)
        {
            _waveRenderer.Clear(resetNowPlaying);
        }

        /// <summary>
        /// Only the playback renderer is disposed, since WavStreamRenderer does not implement
        /// IDisposable.
        /// </summary>
        public virtual void Dispose()
        {
            _waveRenderer?.Dispose();
        }
    }
}
