/*
 * Collects recorded audio as it arrives and hands it on in whole frames: ReadFrame blocks until a
 * frame is there (or the token is cancelled), Clear drops what has not been read.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NAudio.Wave;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class WaveFrameBuffer
    {
        private readonly Queue<byte> _bytes = new Queue<byte>();
        private readonly SemaphoreSlim _frameReady = new SemaphoreSlim(0);
        private readonly int _frameSize;

        public WaveFrameBuffer(WaveFormat format, int frameSize)
        {
            WaveFormat = format;
            _frameSize = frameSize;
        }

        public WaveFormat WaveFormat { get; }

        public void Write(byte[] data, int count)
        {
            lock (_bytes)
            {
                var framesBefore = _bytes.Count / _frameSize;
                for (var i = 0; i < count; i++)
                    _bytes.Enqueue(data[i]);
                var framesAdded = _bytes.Count / _frameSize - framesBefore;
                if (framesAdded > 0)
                    _frameReady.Release(framesAdded);
            }
        }

        public int ReadFrame(AudioFrame frame, CancellationToken token)
        {
            while (true)
            {
                _frameReady.Wait(token);
                lock (_bytes)
                {
                    if (_bytes.Count < _frameSize)
                        continue; // cleared since the frame was announced

                    byte[] buffer = frame;
                    for (var i = 0; i < _frameSize; i++)
                        buffer[i] = _bytes.Dequeue();
                    return _frameSize;
                }
            }
        }

        public void Clear()
        {
            lock (_bytes)
                _bytes.Clear();
        }
    }
}
