/*
 * Cleans microphone frames using the audio recently sent to the speaker. HfpAudioOut feeds played
 * audio through RegisterFramePlayed into a 600 ms buffer. HfpAudioIn passes each full microphone
 * frame to Filter, which pulls one frame of that played audio as the echo reference. Filter then
 * runs high-pass filtering, echo cancellation and noise suppression on the frame in place.
 */
using System;
using NAudio.Wave;
using SyreVan.GridPhone.WebRtcPort;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class EchoCancellationFilter
    {
        /// <summary>
        /// 600 ms of 8 kHz 16-bit mono is 9600 bytes; once the buffer is full, newly played audio
        /// is dropped.
        /// </summary>
        private static readonly TimeSpan _playedSoundBufferDuration = TimeSpan.FromMilliseconds(600);
        private readonly AudioFrame _playedFrameBuffer;
        private readonly HighPassFilter _highPassFilter;
        private readonly NoiseSuppressor _noiseSuppressor;
        private readonly BufferedWaveProvider _playedSoundBuffer;
        private readonly EchoCancellationCore _acousticEchoCancellation;

        public EchoCancellationFilter(
            EchoCancellationMode mode = EchoCancellationMode.Moderate)
        {
            _highPassFilter = new HighPassFilter();
            _noiseSuppressor = new NoiseSuppressor(HfpAudioFormat.AudioFormat.SampleRate);
            _playedFrameBuffer = new AudioFrame(HfpAudioFormat.SamplesPerFrame, HfpAudioFormat.BytesPerSample);
            _acousticEchoCancellation = new EchoCancellationCore(mode,
                HfpAudioFormat.AudioFormat.SampleRate,
                HfpAudioFormat.SamplesPerFrame);

            _playedSoundBuffer = new BufferedWaveProvider(HfpAudioFormat.AudioFormat)
            {
                BufferDuration = _playedSoundBufferDuration,
                DiscardOnBufferOverflow = true,
            };
        }

        public void RegisterFramePlayed(byte[] speakerSample, int count)
        {
            _playedSoundBuffer.AddSamples(speakerSample, 0, count);
        }

        public void Filter(AudioFrame frame)
        {
            // Echo Cancellation is pointless if we don't have anything to cancel.
            // AddSample is not thread safe but race conditions from the buffered wave
            // provider makes it close, and we don't care about sample loss at this point.
            if (_playedSoundBuffer.BufferedDuration >= HfpAudioFormat.WaveOutLatency)
            {
                // Runs only once 300 ms (4800 bytes) of played audio is buffered, the same value
                // HfpAudioOut requests as WaveOut latency; below that the frame is returned
                // unchanged. One 160-byte frame is then taken as the reference.
                _playedSoundBuffer.Read(_playedFrameBuffer, 0, _playedFrameBuffer.ByteCount);

                _highPassFilter.Filter(frame, HfpAudioFormat.SamplesPerFrame);
                // The microphone frame is both input and output, so the cleaned audio replaces it
                // before noise suppression runs.
                _acousticEchoCancellation.ProcessFrame(frame, _playedFrameBuffer, frame);
                _noiseSuppressor.ProcessFrame(frame, 0, frame, 0);
            }
        }
    }
}
