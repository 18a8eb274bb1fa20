/*
 * Sends local voice to the hands-free driver. Microphone audio from NAudio's WaveIn arrives on its
 * callback and is gathered into 160-byte frames. The I/O thread reads those frames, echo-filters
 * them and writes them to the driver handle. When a voice override stream is set, its frames are
 * sent instead of the microphone's until it finishes.
 */
using System;
using System.Threading;
using NAudio.Wave;
using SyreVan.Logging;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class HfpAudioIn : HfpAudioBase
    {
        private readonly EchoCancellationFilter _echoCancellation;
        private readonly WaveFrameBuffer _audioInFrameBuffer;

        /// <summary>
        /// Guards replacement of the override stream; readers take a single snapshot of the field
        /// instead.
        /// </summary>
        private readonly object _voiceOverrideLock = new object();
        private PhoneAudioStream _voiceOverrideStream;

        private WaveIn _waveIn;

        private static int? GetAudioDeviceId(string preferedAudioDevice)
        {
            return GetAudioDeviceId(
                preferedAudioDevice,
                () => WaveIn.DeviceCount,
                id => WaveIn.GetCapabilities(id).ProductName);
        }

        protected override int OverlappingAudioBufferCount => 5;
        /// <summary>
        /// A completed write needs no follow-up.
        /// </summary>
        protected override void OnIoCompleted(byte[] buffer, uint bytesTransfered)
        {
        }

        public HfpAudioIn(IntPtr hfpDriverHandle, string audioDevice = null, EchoCancellationFilter echoCancellation = null)
            : base(hfpDriverHandle, GetAudioDeviceId(audioDevice))
        {
            _echoCancellation = echoCancellation;
            _audioInFrameBuffer = new WaveFrameBuffer(HfpAudioFormat.AudioFormat, HfpAudioFormat.BytesPerFrame);
        }

        public void SetVoiceOverrideStream(PhoneAudioStream audioStream)
        {
            lock (_voiceOverrideLock)
            {
                _voiceOverrideStream = audioStream;

            }
            // Discarding buffered microphone audio means frames captured before the switch are
            // never sent.
            _audioInFrameBuffer.Clear();
        }

        private void OnWaveInDataAvailable(object sender, WaveInEventArgs e)
        {
            _audioInFrameBuffer.Write(e.Buffer, e.BytesRecorded);
        }

        protected override void Initilization()
        {
            // Without a matched device no recording starts, so only an override stream can supply
            // data.
            if (_deviceId != null)
            {
                // Four capture buffers, each one frame (10 ms) long.
                _waveIn = new WaveIn(WaveCallbackInfo.FunctionCallback())
                {
                    WaveFormat = HfpAudioFormat.AudioFormat,
                    NumberOfBuffers = 4,
                    BufferMilliseconds = (int)HfpAudioFormat.FrameDuration.TotalMilliseconds,
                    DeviceNumber = _deviceId.Value,
                };
                _waveIn.DataAvailable += OnWaveInDataAvailable;
                _waveIn.StartRecording();
            }
        }

        protected override bool ReadWriteOverlapped(NativeOverlappingAudioBuffers buffers, out uint bytesTransfered, out bool overlapped, CancellationToken token)
        {
            overlapped = false;
            bytesTransfered = 0;

            // With no data, no write is issued and false is returned with overlapped unset, so the
            // loop simply tries again.
            if (!ReadIncomingVoiceData(buffers.Buffer, out var read, token))
            {
                return false;
            }

            if (NativeIOMethods.WriteFile(
                _hfpDriverHandle,
                buffers.Buffer,
                (uint)read,
                out bytesTransfered,
                ref buffers.Overlaps[buffers.Index]))
            {
                return true;
            }

            // Always false here; overlapped reports whether the write is pending.
            return ProcessLastWin32Error(out overlapped, "HfpAudioIn.WriteFile");
        }

        private bool ReadIncomingVoiceData(AudioFrame buffer, out int read, CancellationToken token)
        {

            // Reading the field once keeps one stream in use for this frame even if
            // SetVoiceOverrideStream runs concurrently.
            var voiceOverride = _voiceOverrideStream;
            if (voiceOverride != null)
            {
                read = voiceOverride.ReadFrame(buffer, token);

                if (voiceOverride.HasFinished)
                {
                    lock (_voiceOverrideLock)
                    {
                        // Cleared only if no newer stream was set in the meantime, so a
                        // replacement is not lost.
                        if (voiceOverride == _voiceOverrideStream)
                        {
                            _voiceOverrideStream = null;
                        }
                    }

                    // Discards microphone audio that built up while the override was playing.
                    _audioInFrameBuffer.Clear();
                }
            }
            else if (_waveIn != null)
            {
                // Only complete 160-byte frames go through echo cancellation; a shorter read is
                // sent unfiltered.
                if ((read = _audioInFrameBuffer.ReadFrame(buffer, token)) == HfpAudioFormat.BytesPerFrame)
                {
                    _echoCancellation?.Filter(buffer);
                }
            }
            else
            {
                read = 0;
            }

            // A zero-length read is reported as no data.
            return read > 0;
        }

        protected override void OnThreadExitCleanup()
        {
            if (_waveIn != null)
            {
                _waveIn.DataAvailable -= OnWaveInDataAvailable;
                _waveIn.Dispose();
                _waveIn = null;
            }
        }
    }
}
