/*
 * Fixes the audio format shared by driver I/O, capture, playback and echo cancellation: 8 kHz,
 * 16-bit mono in 10 ms frames.
 */
using System;
using NAudio.Wave;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public static class HfpAudioFormat
    {
        public static readonly WaveFormat AudioFormat;
        public const int FrameDurationMs = 10;
        public static readonly TimeSpan FrameDuration;
        public const int WaveOutLatancyMs = 300;
        public static readonly TimeSpan WaveOutLatency;

        public static readonly int BytesPerSample;
        public static readonly int FramesPerSecond;
        public static readonly int SamplesPerFrame;
        public static readonly int BytesPerFrame;


        static HfpAudioFormat()
        {
            AudioFormat = new WaveFormat(8000, 16, 1);
            FrameDuration = TimeSpan.FromMilliseconds(FrameDurationMs);
            WaveOutLatency = TimeSpan.FromMilliseconds(WaveOutLatancyMs);


            // With these values: 2 bytes per sample, 100 frames per second, and 80 samples or 160
            // bytes per frame.
            BytesPerSample = AudioFormat.BitsPerSample / 8;
            // This is integer division, so a frame duration that does not divide 1000 ms evenly is
            // rounded down.
            FramesPerSecond = 1000 / (int)FrameDuration.TotalMilliseconds;
            SamplesPerFrame = (AudioFormat.SampleRate * AudioFormat.Channels) / FramesPerSecond;
            BytesPerFrame = SamplesPerFrame * BytesPerSample;
        }
    }
}
