/*
 * Lowers steady background noise in 10 ms frames. It follows the noise floor as the lowest recent
 * frame energy (falling at once, rising slowly) and scales each frame by a Wiener-like gain,
 * 1 - noise / energy, kept above a floor and smoothed from frame to frame so speech is untouched
 * and noise-only frames are turned down.
 */
using System;

namespace SyreVan.GridPhone.WebRtcPort
{
    public class NoiseSuppressor
    {
        private const float NoiseRise = 1.01f;
        private const float MinimumGain = 0.2f;
        private const float GainSmoothing = 0.5f;
        private readonly int _frameLength;
        private float _noiseEnergy = -1;
        private float _gain = 1;

        public NoiseSuppressor(int sampleRate)
        {
            _frameLength = sampleRate / 100;
        }

        public void ProcessFrame(short[] speechFrame, int speechOffset, short[] outFrame, int outOffset)
        {
            double energy = 0;
            for (var i = 0; i < _frameLength; i++)
                energy += (double)speechFrame[speechOffset + i] * speechFrame[speechOffset + i];
            var frameEnergy = (float)(energy / _frameLength) + 1;

            _noiseEnergy = _noiseEnergy < 0 ? frameEnergy : Math.Min(frameEnergy, _noiseEnergy * NoiseRise);
            var gain = Math.Max(MinimumGain, 1 - _noiseEnergy / frameEnergy);
            _gain = GainSmoothing * _gain + (1 - GainSmoothing) * gain;

            for (var i = 0; i < _frameLength; i++)
                outFrame[outOffset + i] = HighPassFilter.Saturate(speechFrame[speechOffset + i] * _gain);
        }
    }
}
