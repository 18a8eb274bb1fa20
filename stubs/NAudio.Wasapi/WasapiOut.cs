/*
 * Stand-in for NAudio's WasapiOut (see MMDeviceEnumerator.cs): plays on the stand-in endpoint by
 * reading the wave provider in periods of the given latency, at the pace of its format, until it
 * gives no more audio; then playback stops and PlaybackStopped is raised, as with a sound card.
 */
using System;
using System.Diagnostics;
using System.Threading;
using NAudio.CoreAudioApi;

namespace NAudio.Wave
{
    internal class WasapiOut : IWavePlayer
    {
        private readonly object _lock = new object();
        private readonly int _latency;
        private IWaveProvider _source;
        private Thread _thread;
        private volatile bool _stop;
        private bool _playRequested;

        public WasapiOut(MMDevice device, AudioClientShareMode shareMode, bool useEventSync, int latency)
        {
            Device = device;
            _latency = latency;
        }

        public MMDevice Device { get; }

        public PlaybackState PlaybackState { get; private set; } = PlaybackState.Stopped;

        public float Volume { get; set; } = 1;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public void Init(IWaveProvider waveProvider)
        {
            _source = waveProvider;
        }

        public void Play()
        {
            lock (_lock)
            {
                if (_source == null)
                    throw new InvalidOperationException("Must call Init first");
                // A Play while already playing makes the next empty read be skipped once instead
                // of stopping; NAudio's WasapiOut ignores Play when it is already playing.
                _playRequested = true;
                if (PlaybackState == PlaybackState.Playing)
                    return;
                PlaybackState = PlaybackState.Playing;
                _stop = false;
                _thread = new Thread(PlayThread) { IsBackground = true, Name = "WasapiOut stand-in" };
                _thread.Start();
            }
        }

        private void PlayThread()
        {
            Exception exception = null;
            try
            {
                var format = _source.WaveFormat;
                var buffer = new byte[Math.Max(format.BlockAlign, format.AverageBytesPerSecond * _latency / 1000 / format.BlockAlign * format.BlockAlign)];
                var clock = Stopwatch.StartNew();
                long played = 0;
                while (!_stop)
                {
                    var read = _source.Read(buffer, 0, buffer.Length);
                    if (read == 0)
                    {
                        // Out of audio: stop, unless more was given since
                        lock (_lock)
                        {
                            if (!_playRequested)
                            {
                                PlaybackState = PlaybackState.Stopped;
                                _thread = null;
                                break;
                            }
                            _playRequested = false;
                        }
                        continue;
                    }
                    played += read;
                    var ahead = played * 1000 / format.AverageBytesPerSecond - clock.ElapsedMilliseconds;
                    if (ahead > 0)
                        Thread.Sleep((int)ahead);
                    else if (ahead < -_latency)
                    {
                        // Underrun: the device played silence meanwhile
                        clock.Restart();
                        played = 0;
                    }
                }
            }
            catch (Exception e)
            {
                exception = e;
            }

            lock (_lock)
            {
                if (_thread == Thread.CurrentThread)
                {
                    PlaybackState = PlaybackState.Stopped;
                    _thread = null;
                }
            }
            PlaybackStopped?.Invoke(this, new StoppedEventArgs(exception));
        }

        /// <summary>
        /// Pause ends playback like Stop, so PlaybackStopped is raised, the state becomes Stopped
        /// and a later Play starts a new reading thread; NAudio's WasapiOut sets Paused instead and
        /// resumes on Play.
        /// </summary>
        public void Pause()
        {
            Stop();
        }

        public void Stop()
        {
            Thread thread;
            lock (_lock)
            {
                _stop = true;
                thread = _thread;
            }
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
