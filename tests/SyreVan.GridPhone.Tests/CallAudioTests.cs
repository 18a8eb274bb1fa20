/*
 * Tests EchoCancellationFilter on 16-bit samples packed into byte frames. One test builds a
 * synthetic echo of random played audio and checks that the filter removes most of it. The other
 * checks that a frame passes through untouched while nothing has been played. Frames are fed in
 * step: one played frame is registered for each microphone frame filtered.
 */
using System;
using System.Linq;
using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.GridPhone.WebRtcPort;

namespace SyreVan.GridPhone.Tests
{
    public class CallAudioTests
    {
        private const int FrameSamples = 80; // 10 ms at 8 kHz
        private const int LatencyFrames = 30; // the played sound must be 300 ms ahead before echo is cancelled

        // What the speaker plays comes back into the microphone, delayed and quieter; the filter
        // learns that path from the frames it is told were played and takes the echo out.
        [Fact]
        public void EchoOfWhatWasPlayedIsTakenOutOfTheMicrophone()
        {
            // The fixed seed keeps the noise, and so the measured reduction, the same on every
            // run.
            var random = new Random(7);
            const int frames = 400;
            var played = Enumerable.Range(0, (frames + LatencyFrames) * FrameSamples).Select(_ => (short)random.Next(-4000, 4000)).ToArray();
            // Echo sample n is 0.6·played[n−12] − 0.2·played[n−13], and zero for n < 13. It is
            // indexed from the start of played, while at step f the filter is told that frame f +
            // 30 was played, so the filter's record runs LatencyFrames ahead of the microphone.
            var echo = played.Select((_, n) => (short)(n < 13 ? 0 : 0.6 * played[n - 12] - 0.2 * played[n - 13])).ToArray();
            var filter = new EchoCancellationFilter(EchoCancellationMode.Moderate);

            for (var f = 0; f < LatencyFrames; f++)
                filter.RegisterFramePlayed(Bytes(played, f), FrameSamples * 2);

            double before = 0, after = 0;
            for (var f = 0; f < frames; f++)
            {
                filter.RegisterFramePlayed(Bytes(played, f + LatencyFrames), FrameSamples * 2);
                var frame = new AudioFrame(FrameSamples, 2);
                Buffer.BlockCopy(echo, f * FrameSamples * 2, frame.ByteBuffer, 0, FrameSamples * 2);

                filter.Filter(frame);

                // Only the last 100 of the 400 frames are measured, which gives the filter 300
                // frames to converge first.
                if (f >= frames - 100)
                {
                    before += Energy(echo, f * FrameSamples);
                    after += Energy(Samples(frame), 0);
                }
            }

            // Passing needs more than a hundredfold drop in energy, that is over 20 dB, since
            // 10·log10(100) = 20.
            Assert.True(after < before / 100, $"echo reduced by only {10 * Math.Log10(before / after):F1} dB");
        }

        [Fact]
        public void NothingIsTakenOutBeforeAnythingHasBeenPlayed()
        {
            var filter = new EchoCancellationFilter(EchoCancellationMode.Aggressive);
            var speech = Enumerable.Range(0, FrameSamples).Select(n => (short)(3000 * Math.Sin(n * 0.3))).ToArray();
            var frame = new AudioFrame(FrameSamples, 2);
            Buffer.BlockCopy(speech, 0, frame.ByteBuffer, 0, FrameSamples * 2);

            filter.Filter(frame);

            Assert.Equal(speech, Samples(frame));
        }

        private static byte[] Bytes(short[] samples, int frame)
        {
            var bytes = new byte[FrameSamples * 2];
            // BlockCopy offsets count bytes, so frame f starts at byte f × 80 × 2 = 160f.
            Buffer.BlockCopy(samples, frame * FrameSamples * 2, bytes, 0, bytes.Length);
            return bytes;
        }

        private static short[] Samples(AudioFrame frame)
        {
            var samples = new short[FrameSamples];
            Buffer.BlockCopy(frame.ByteBuffer, 0, samples, 0, FrameSamples * 2);
            return samples;
        }

        /// <summary>
        /// Squares are summed as doubles because 80 squared 16-bit values can exceed int's range.
        /// </summary>
        private static double Energy(short[] samples, int start) =>
            samples.Skip(start).Take(FrameSamples).Sum(s => (double)s * s);
    }
}
