/*
 * Plays queued PCM on one WASAPI device. Engines push byte pieces and stop entries through
 * AddBuffer and AddStop into a queue of WaveAction, guarded by a lock on that queue. WasapiOut
 * pulls audio through Read, which raises word-position events when a piece starts and OnEnded when
 * it reaches a stop entry, so events follow playback timing. Clear drops queued pieces but still
 * ends the chunks whose stop entries it drops. If playback stops with an exception, a new player
 * is created when the device is still active. Otherwise the queue is cleared and Error is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    class WaveRenderer : IWaveProvider, IRenderer, IDisposable
    {
        private readonly SpeechChunkQueue _speechChunkQueue;
        private readonly Queue<WaveAction> _buffers;
        /// <summary>
        /// The piece currently being read, of which _nowPlayingOffset bytes have been consumed. It
        /// is null between pieces.
        /// </summary>
        private WaveAction _nowPlaying;
        private int _nowPlayingOffset;
        private readonly MMDeviceEnumerator _mmDeviceEnumerator;
        private IWavePlayer _audio;

        private MMDevice MmDevice { get; set; }

        public WaveFormat WaveFormat { get; private set; }
        public event EventHandler Error;

        public WaveRenderer(WaveFormat waveFormat, MMDevice mmDevice, string name)
        {
            MmDevice = mmDevice;
            WaveFormat = waveFormat;
            _speechChunkQueue = new SpeechChunkQueue(name);
            _buffers = new Queue<WaveAction>();
            _mmDeviceEnumerator = new MMDeviceEnumerator();
            _audio = CreateWasapiOut();
        }

        private WasapiOut CreateWasapiOut()
        {
            // Shared mode, no event sync, 100 ms latency.
            var wasapiOut = new WasapiOut(MmDevice, AudioClientShareMode.Shared, false, 100);
            // Registers this object as the wave provider, so the player pulls audio by calling
            // Read.
            wasapiOut.Init(this);
            wasapiOut.PlaybackStopped += OnPlaybackStopped;
            return wasapiOut;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_buffers)
            {
                if (SpeechEngines.DebugMode)
                {
                    Logger.Instance.InfoFormat("DEBUG: Finding {0} bytes from playback buffers", count);
                }
                // A piece's events fire when it is dequeued, which is when its first bytes are
                // handed to the player.
                if (_nowPlaying == null)
                {
                    if (_buffers.Count == 0)
                    {
                        if (SpeechEngines.DebugMode)
                        {
                            Logger.Instance.Info("DEBUG: Playback buffers empty");
                        }
                        return 0;
                    }
                    _nowPlaying = _buffers.Dequeue();
                    // A stop entry has an empty buffer. Below it copies 0 bytes and is reset at
                    // once, and reading carries on with the next piece.
                    if (_nowPlaying.stop)
                    {
                        _speechChunkQueue.OnEnded();
                    }
                    else
                    {
                        foreach (var wordEvent in _nowPlaying.wordEvents)
                        {
                            _speechChunkQueue.OnCharacterPosition(wordEvent);
                        }
                    }
                }

                // For example, with count 1000 and a 600-byte piece of which 200 bytes are played,
                // 400 bytes are copied, the piece is finished and 600 bytes are requested from the
                // next one.
                var bytesCopied = Math.Min(count, _nowPlaying.buffer.Length - _nowPlayingOffset);
                Array.Copy(_nowPlaying.buffer, _nowPlayingOffset, buffer, offset, bytesCopied);
                _nowPlayingOffset += bytesCopied;
                if (_nowPlayingOffset >= _nowPlaying.buffer.Length)
                {
                    ResetNowPlaying();
                }

                var bytesRemaining = count - bytesCopied;
                if (SpeechEngines.DebugMode)
                {
                    Logger.Instance.InfoFormat("DEBUG: Copied {0} bytes from playback buffers", bytesCopied);
                }
                if (bytesRemaining == 0)
                {
                    return bytesCopied;
                }
                // Recurses through the following pieces; the lock is re-entrant for the same
                // thread. If the queue runs dry, the rest is padded with zeros and the full count
                // is returned. Only a call that finds nothing at all returns 0.
                bytesCopied += Read(buffer, offset + bytesCopied, bytesRemaining);
                for (var i = offset + bytesCopied; i < offset + count; i++)
                {
                    buffer[i] = 0;
                }
                return count;
            }
        }

        public void Clear(bool resetNowPlaying = false)
        {
            if (SpeechEngines.DebugMode)
            {
                Logger.Instance.Info("DEBUG: Clearing playback buffer");
            }
            lock (_buffers)
            {
                if (resetNowPlaying && _nowPlaying != null)
                {
                    if (_nowPlaying.stop)
                    {
                        _speechChunkQueue.OnEnded();
                    }
                    ResetNowPlaying();
                }
                // Each dropped stop entry still raises OnEnded, so chunks waiting on it finish.
                while (_buffers.Count != 0)
                {
                    if (_buffers.Dequeue().stop)
                    {
                        _speechChunkQueue.OnEnded();
                    }
                }
            }
        }

        public SpeechChunkQueue Enqueue(SpeechChunk speechChunk)
        {
            _speechChunkQueue.Enqueue(speechChunk);
            return _speechChunkQueue;
        }

        public void AddBuffer(byte[] buffer, int start, int end, System.Collections.Generic.IEnumerable<int> wordEventMarkers)
        {
            var bytes = buffer;
            // Copies only when a sub-range is given. A whole-array piece is queued by reference to
            // the caller's array.
            if (start != 0 || end != buffer.Length)
            {
                bytes = new byte[end - start];
                Array.Copy(buffer, start, bytes, 0, bytes.Length);
            }
            AddWaveAction(false, bytes, wordEventMarkers);
        }

        public void AddStop()
        {
            AddWaveAction(true, new byte[] { }, new int[] { });
        }

        private void AddWaveAction(bool stop, byte[] buffer, IEnumerable<int> wordEventMarkers)
        {
            var action = new WaveAction
            {
                buffer = buffer,
                wordEvents = wordEventMarkers.ToArray(),
                stop = stop
            };
            lock (_buffers)
            {
                if (SpeechEngines.DebugMode)
                {
                    Logger.Instance.InfoFormat("DEBUG: Buffering {0} byte(s), {1} event(s), stop={2}", action.buffer.Length, action.wordEvents.Length, action.stop);
                }
                _buffers.Enqueue(action);
                // Play is called on every enqueue, so playback resumes after Read has run dry.
                _audio.Play();
            }
        }

        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            if (SpeechEngines.DebugMode)
            {
                Logger.Instance.Info("DEBUG: Playback stopped");
            }
            if (e.Exception != null)
            {
                Logger.Instance.Error(e.Exception.ToString());
                // If the same device ID is still among the active render endpoints, a new player
                // replaces the failed one and continues from the queue, which is kept.
                if (_mmDeviceEnumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active).Any(d => d.ID == MmDevice.ID))
                {
                    lock (_buffers)
                    {
                        var tempAudio = _audio;
                        _audio = CreateWasapiOut();
                        _audio.Play();
                        // The old player is disposed after the new one starts. DisposeAudio
                        // unhooks this handler first, so the old player's stop is not handled
                        // here.
                        DisposeAudio(tempAudio);
                    }
                }
                else
                {
                    Logger.Instance.Error("WASAPI Device lost");
                    // Drops queued audio and ends waiting chunks, then raises Error so the owner
                    // can remove this renderer.
                    Clear();
                    Error?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void ResetNowPlaying()
        {
            _nowPlaying = null;
            _nowPlayingOffset = 0;
        }

        public void Dispose()
        {
            DisposeAudio(_audio);
            _mmDeviceEnumerator.Dispose();
        }

        /// <summary>
        /// Detaches the handler before disposing, so a stop raised during disposal is ignored.
        /// </summary>
        private void DisposeAudio(IWavePlayer audio)
        {
            audio.PlaybackStopped -= OnPlaybackStopped;
            audio.Dispose();
        }

        /// <summary>
        /// One queue entry. Stop entries have an empty buffer and no word events.
        /// </summary>
        private class WaveAction
        {
            public bool stop;
            public byte[] buffer;
            public int[] wordEvents;
        }
    }
}
