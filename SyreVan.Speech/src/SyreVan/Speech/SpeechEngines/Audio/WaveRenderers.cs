/*
 * Routes playback to one WaveRenderer per output device ID. Each Enqueue picks the chunk's device
 * through DeviceMapper, falling back to the default console render endpoint. It creates a renderer
 * for that device on first use and makes it the current renderer. AddBuffer and AddStop then go to
 * the current renderer, so engine output is played on the device of the most recently enqueued
 * chunk. A renderer that raises Error is removed and disposed, and the next chunk for that device
 * gets a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    class WaveRenderers : IRenderer, IDisposable
    {
        private readonly Dictionary<string, WaveRenderer> _renderers;
        private readonly WaveFormat _waveFormat;
        private readonly string _name;
        private WaveRenderer _currentRenderer;
        private readonly MMDeviceEnumerator _mmDeviceEnumerator;

        public WaveRenderers(WaveFormat waveFormat, string name)
        {
            _renderers = new Dictionary<string, WaveRenderer>();
            _waveFormat = waveFormat;
            _name = name;
            _mmDeviceEnumerator = new MMDeviceEnumerator();
        }

        public void Clear(bool resetNowPlaying = false)
        {
            WaveRenderer[] renderers;
            lock (_renderers)
            {
                // Takes a snapshot under the lock, so each renderer's Clear runs without holding
                // it.
                renderers = _renderers.Values.ToArray();
            }
            foreach (var renderer in renderers)
            {
                renderer.Clear(resetNowPlaying);
            }
        }

        public SpeechChunkQueue Enqueue(SpeechChunk speechChunk)
        {
            MMDevice device;
            try
            {
                var outputDevices = _mmDeviceEnumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active).ToArray();
                // Matches active render devices by FriendlyName. A null result means no mapping
                // applies.
                var mappedDevice = DeviceMapper.GetOutput(speechChunk, outputDevices, d => d.FriendlyName);
                var defaultDevice = _mmDeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Console);
                device = mappedDevice ?? defaultDevice;
            }
            catch
            {
                // If the devices cannot be determined, the chunk raises started and then stopped,
                // so listeners see it end, and the exception propagates.
                speechChunk.RaiseStarted();
                speechChunk.RaiseStopped();
                throw;
            }
            lock (_renderers)
            {
                if (!_renderers.ContainsKey(device.ID))
                {
                    var waveRenderer = new WaveRenderer(_waveFormat, device, _name);
                    _renderers.Add(device.ID, waveRenderer);
                    waveRenderer.Error += OnError;
                }
                // Replaced on every enqueue; AddBuffer and AddStop write to whichever renderer was
                // chosen last.
                _currentRenderer = _renderers[device.ID];
            }
            return _currentRenderer.Enqueue(speechChunk);
        }

        private void OnError(object sender, System.EventArgs e)
        {
            var renderer = (WaveRenderer)sender;
            lock (_renderers)
            {
                // Yields a default pair with a null Value when the renderer is no longer in the
                // dictionary.
                var device = _renderers.SingleOrDefault(r => r.Value == renderer);
                if (device.Value != null)
                {
                    _renderers.Remove(device.Key);
                    Dispose(renderer);
                }
            }
        }

        public void AddBuffer(byte[] buffer, int start, int end, System.Collections.Generic.IEnumerable<int> wordEventMarkers)
        {
            // Requires a prior Enqueue to have set _currentRenderer.
            _currentRenderer.AddBuffer(buffer, start, end, wordEventMarkers);
        }

        public void AddStop()
        {
            _currentRenderer.AddStop();
        }

        public void Dispose()
        {
            lock (_renderers)
            {
                foreach (var renderer in _renderers.Values)
                {
                    Dispose(renderer);
                }
                _renderers.Clear();
            }
            _mmDeviceEnumerator.Dispose();
        }

        /// <summary>
        /// Unhooks Error before disposing, so a disposed renderer can no longer reach OnError.
        /// </summary>
        private void Dispose(WaveRenderer renderer)
        {
            renderer.Error -= OnError;
            renderer.Dispose();
        }
    }
}
