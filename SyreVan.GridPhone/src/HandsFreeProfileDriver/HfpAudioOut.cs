/*
 * Plays audio from the hands-free driver on a local output device. The I/O thread reads
 * frame-sized blocks from the driver handle. Each completed read is copied to the echo canceller
 * as the speaker reference and into a two-second buffer that NAudio's WaveOut plays with 300 ms
 * latency. Volume changes are applied from the I/O thread.
 */
using System;
using System.Threading;
using NAudio.Wave;
using SyreVan.GridPhone.Framework;
using SyreVan.Logging;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public sealed class HfpAudioOut : HfpAudioBase
    {
        private readonly EchoCancellationFilter _echoCancellation;
        private readonly BufferedWaveProvider _waveBuffer;

        private WaveOut _waveOut;

        private static readonly TimeSpan VolumeCheckFrequency = TimeSpan.FromMilliseconds(600);
        private DateTime _volumeCheckTimestamp;
        private float _preferedVolume;
        /// <summary>
        /// Used when no device matched; -1 selects the default wave mapper device in the Windows
        /// wave API.
        /// </summary>
        private const int _defaultDeviceId = -1;

        protected override int OverlappingAudioBufferCount => 8;
        
        public HfpAudioOut(IntPtr hfpDriverHandle, string audioDevice = null, EchoCancellationFilter echoCancellation = null)
            : base(hfpDriverHandle, GetAudioDeviceId(audioDevice))
        {
            _echoCancellation = echoCancellation;
            // Two seconds is 32000 bytes; when the buffer is full, newly read audio is dropped.
            _waveBuffer = new BufferedWaveProvider(HfpAudioFormat.AudioFormat)
            {
                BufferDuration = TimeSpan.FromSeconds(2),
                DiscardOnBufferOverflow = true,
            };
        }

        private static int? GetAudioDeviceId(string preferedAudioDevice)
        {
            return GetAudioDeviceId(
                preferedAudioDevice,
                () => WaveOut.DeviceCount,
                id => WaveOut.GetCapabilities(id).ProductName);
        }

        /// <summary>
        /// Percent scale: 75 stores 0.75f and reads back as 75.
        /// </summary>
        public int PreferedVolume
        {
            get => (int)(_preferedVolume * 100);
            set => _preferedVolume = value * 0.01f;
        }

        protected override void Initilization()
        {
            _waveOut = new WaveOut(WaveCallbackInfo.FunctionCallback())
            {
                DesiredLatency = (int)HfpAudioFormat.WaveOutLatency.TotalMilliseconds,
                NumberOfBuffers = 3,
                DeviceNumber = _deviceId ?? _defaultDeviceId,
            };
            _waveOut.Init(_waveBuffer);
            _waveOut.Play();
        }

        protected override bool ReadWriteOverlapped(NativeOverlappingAudioBuffers buffers, out uint bytesTransfered, out bool overlappedIo, CancellationToken cancellationToken)
        {
            // The volume reaches WaveOut only from this thread, at most every 600 ms, not when
            // PreferedVolume is set. The timestamp starts at its default value, so the first call
            // applies it.
            if (TimerService.Now > _volumeCheckTimestamp)
            {
                _volumeCheckTimestamp = TimerService.Now + VolumeCheckFrequency;
                _waveOut.Volume = _preferedVolume;
            }
            

            overlappedIo = false;
            // Asks for a full frame buffer; bytesTransfered can be smaller, and only that count is
            // passed on.
            var audioOutSuccess = NativeIOMethods.ReadFile(
                _hfpDriverHandle,
                buffers.Buffer,
                (uint)buffers.Buffer.ByteCount,
                out bytesTransfered,
                ref buffers.Overlaps[buffers.Index]);

            if (audioOutSuccess)
            {
                return true;
            }

            return ProcessLastWin32Error(out overlappedIo, nameof(HfpAudioOut) + ".ReadFile");
        }

        protected override void OnIoCompleted(byte[] buffer, uint bytesTransfered)
        {
            // The echo canceller receives the frame before it is queued for playback.
            _echoCancellation?.RegisterFramePlayed(buffer, (int)bytesTransfered);
            _waveBuffer.AddSamples(buffer, 0, (int)bytesTransfered);
        }

        protected override void OnThreadExitCleanup()
        {
            _waveOut?.Dispose();
            _waveOut = null;
        }
    }
}
