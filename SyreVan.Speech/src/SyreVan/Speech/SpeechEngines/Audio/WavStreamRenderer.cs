/*
 * Writes engine audio into each chunk's WavStream as a WAV file. Enqueue adds one WaveFileWriter
 * per chunk. AddBuffer writes to the oldest open writer and AddStop closes it. Chunks must
 * therefore be rendered in the order they were enqueued, each ending with exactly one stop.
 */
using System.Collections.Generic;
using NAudio.Utils;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    public class WavStreamRenderer : IRenderer
    {
        private readonly WaveFormat _waveFormat;
        private readonly SpeechChunkQueue _speechChunkQueue;
        private readonly Queue<WaveFileWriter> _tempStreams;

        public WavStreamRenderer(WaveFormat waveFormat, string name)
        {
            _waveFormat = waveFormat;
            _speechChunkQueue = new SpeechChunkQueue(name);
            _tempStreams = new Queue<WaveFileWriter>();
        }

        public SpeechChunkQueue Enqueue(SpeechChunk speechChunk)
        {
            // IgnoreDisposeStream lets disposing the writer complete the WAV header without
            // closing the chunk's stream.
            var waveFileWriter = new WaveFileWriter(new IgnoreDisposeStream(speechChunk.WavStream), _waveFormat);
            _tempStreams.Enqueue(waveFileWriter);
            _speechChunkQueue.Enqueue(speechChunk);
            return _speechChunkQueue;
        }

        public void AddBuffer(byte[] buffer, int start, int end, IEnumerable<int> wordEventMarkers)
        {
            // End is exclusive, so end - start bytes are written.
            _tempStreams.Peek().Write(buffer, start, end - start);
            foreach (var wordEvent in wordEventMarkers)
            {
                _speechChunkQueue.OnCharacterPosition(wordEvent);
            }
        }

        public void AddStop()
        {
            // Disposing the writer finishes the oldest file; the next AddBuffer then goes to the
            // following chunk's writer.
            _tempStreams.Dequeue().Dispose();
            _speechChunkQueue.OnEnded();
        }
    }
}
