/*
 * Plays continuous silence on DirectSound output devices whose description contains one of a fixed
 * set of name fragments, so those devices keep receiving audio. The constructor registers for
 * endpoint notifications and runs a first scan. A device being added, or becoming active, starts
 * another scan on a thread-pool task. Each device GUID gets one DirectSoundOut, kept in
 * _deviceLookup and used under its lock by both the scans and Dispose. A later scan only calls
 * Play again on a device it already knows. Dispose unregisters the callback, stops and disposes
 * every player, then disposes the enumerator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.Hacks
{
    /// <summary>
    /// Keeps speakers that tend to fall asleep awake by playing silence on them
    /// </summary>
    public class AttentionMonitor : IDisposable, IMMNotificationClient
    {
        private readonly MMDeviceEnumerator _deviceEnumerator;
        /// <summary>
        /// Maps a device GUID to its silence player, so each device is initialised once and reused
        /// by later scans. Every access is under a lock on this dictionary, because scans run from
        /// the constructor and from background tasks.
        /// </summary>
        private readonly Dictionary<Guid, DirectSoundOut> _deviceLookup = new Dictionary<Guid, DirectSoundOut>();

        /// <summary>
        /// One instance serves all players because it keeps no per-read state; Read only zero-fills
        /// the buffer.
        /// </summary>
        private static readonly IWaveProvider _silenceGenerator = new SilenceGenerator();
        /// <summary>
        /// Lazy, so the OS version check in GetNarcolepticDeviceNames runs once, at the first match
        /// test.
        /// </summary>
        private static readonly Lazy<string[]> _narcolepticDeviceNames = new Lazy<string[]>(() => GetNarcolepticDeviceNames().ToArray());

        public AttentionMonitor()
        {
            _deviceEnumerator = new MMDeviceEnumerator();
            // Once registered, devices that appear later are picked up through OnDeviceAdded and
            // OnDeviceStateChanged.
            _deviceEnumerator.RegisterEndpointNotificationCallback(this);

            CaffeinateNarcolepticDevices();
        }

        private void CaffeinateNarcolepticDevices()
        {
            lock (_deviceLookup)
            foreach (var device in DeviceMapper.DirectSoundOutDevices.Where(d => IsNarcolepticDevice(d.Description)))
            {
                if (!_deviceLookup.ContainsKey(device.Guid))
                {
                    Logger.Instance.Info($"Playing silence on device {device.Guid} ({device.Description})");
                    // The second argument is the DirectSoundOut latency in milliseconds.
                    var directSoundOut = new DirectSoundOut(device.Guid, 1000);
                    directSoundOut.Init(_silenceGenerator);
                    // The handler only logs. The entry stays in _deviceLookup, so a later scan
                    // calls Play on this same instance again.
                    directSoundOut.PlaybackStopped += (_, e) =>
                    {
                        if (e.Exception != null)
                        {
                            Logger.Instance.Error($"Silence playback for device {device.Guid} ended with exception: {e.Exception}");
                        }
                        else
                        {
                            Logger.Instance.Info($"Silence playback for device {device.Guid} ended");
                        }
                    };
                    _deviceLookup.Add(device.Guid, directSoundOut);
                }
                // Runs for both new and existing entries, so every rescan asks each matching
                // player to play.
                _deviceLookup[device.Guid].Play();
            }
        }

        private class SilenceGenerator : IWaveProvider
        {
            public SilenceGenerator()
            {
                // 22050 Hz, 16-bit, mono. All-zero bytes are silence in signed 16-bit PCM.
                WaveFormat = new WaveFormat(22050, 16, 1);
            }

            public WaveFormat WaveFormat { get; }

            public int Read(byte[] buffer, int offset, int count)
            {
                for (var i = offset; i < offset + count; i++)
                {
                    buffer[i] = 0;
                }
                // Always reports the full count, so the player never sees an end of stream.
                return count;
            }
        }

        private static bool IsNarcolepticDevice(string description)
        {
            // Case-insensitive substring test. A description matches if it contains any listed
            // fragment, whatever its letter case or extra surrounding text.
            return _narcolepticDeviceNames.Value.Any(name => description.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static IEnumerable<string> GetNarcolepticDeviceNames()
        {
            yield return "boombot mini";
            yield return "jbl jr pop";
            // Builds 10.0.21370 and later get the shorter fragment. As a substring, that fragment
            // also matches any description containing the longer one.
            if (UnifiedAudioEndpointsEnabled())
            {
                yield return "lenovo 700 bt speaker";
            }
            else
            {
                yield return "lenovo 700 bt speaker stereo";
            }
        }

        private static bool UnifiedAudioEndpointsEnabled()
        {
            return Environment.OSVersion.Version >= new Version(10, 0, 21370);
        }

        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            if (newState == DeviceState.Active)
            {
                // The scan runs on a task so the notification callback returns at once.
                // Overlapping scans are serialised by the lock on _deviceLookup.
                Task.Run(() => CaffeinateNarcolepticDevices());
            }
        }

        public void OnDeviceAdded(string deviceId)
        {
            Task.Run(() => CaffeinateNarcolepticDevices());
        }

        public void OnDeviceRemoved(string deviceId)
        {
        }

        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
        }

        public void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key)
        {
        }

        public void Dispose()
        {
            // Notifications are stopped before the players are torn down.
            _deviceEnumerator.UnregisterEndpointNotificationCallback(this);
            lock (_deviceLookup)
            foreach (var deviceInfo in _deviceLookup.Values)
            {
                deviceInfo.Stop();
                deviceInfo.Dispose();
            }
            _deviceEnumerator.Dispose();
        }
    }
}
