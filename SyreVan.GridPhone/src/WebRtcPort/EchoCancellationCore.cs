/*
 * Acoustic echo cancellation for one frame at a time: a normalised least-mean-squares adaptive
 * filter learns the path from the speaker (far end, what was played) to the microphone (near end)
 * over the last 32 ms of played audio and subtracts its estimate of the echo. The mode sets how
 * fast it adapts and how hard the remaining echo is turned down while the far end is playing;
 * None passes the microphone through.
 */
using System;

namespace SyreVan.GridPhone.WebRtcPort
{
    public class EchoCancellationCore
    {
        private const float Regularisation = 1000f;
        private readonly EchoCancellationMode _mode;
        private readonly int _samplesPerFrame;
        private readonly float[] _weights;
        private readonly float[] _farHistory;
        private readonly float _stepSize;
        private readonly float _residualSuppression;
        private int _historyIndex;
        private double _farPower;

        public EchoCancellationCore(EchoCancellationMode mode, int sampleRate, int samplesPerFrame)
        {
            _mode = mode;
            _samplesPerFrame = samplesPerFrame;
            _weights = new float[sampleRate * 32 / 1000];
            _farHistory = new float[_weights.Length];
            (_stepSize, _residualSuppression) = mode switch
            {
                EchoCancellationMode.Conservative => (0.3f, 1f),
                EchoCancellationMode.Aggressive => (0.7f, 0.25f),
                _ => (0.5f, 0.5f),
            };
        }

        public void ProcessFrame(short[] nearEnd, short[] farEnd, short[] output)
        {
            if (_mode == EchoCancellationMode.None)
            {
                Array.Copy(nearEnd, output, _samplesPerFrame);
                return;
            }

            double nearEnergy = 0, errorEnergy = 0;
            for (var n = 0; n < _samplesPerFrame; n++)
            {
                var far = (float)farEnd[n];
                _farPower += far * far - _farHistory[_historyIndex] * _farHistory[_historyIndex];
                _farHistory[_historyIndex] = far;

                float estimate = 0;
                for (int k = 0, j = _historyIndex; k < _weights.Length; k++, j = j == 0 ? _farHistory.Length - 1 : j - 1)
                    estimate += _weights[k] * _farHistory[j];

                var near = (float)nearEnd[n];
                var error = near - estimate;
                var step = _stepSize * error / (float)(Math.Max(_farPower, 0) + Regularisation);
                for (int k = 0, j = _historyIndex; k < _weights.Length; k++, j = j == 0 ? _farHistory.Length - 1 : j - 1)
                    _weights[k] += step * _farHistory[j];

                _historyIndex = (_historyIndex + 1) % _farHistory.Length;
                nearEnergy += near * near;
                errorEnergy += error * error;
                output[n] = HighPassFilter.Saturate(error);
            }

            // What is left while the far end plays and the near end brings nothing new is echo.
            var farActive = _farPower / _farHistory.Length > Regularisation;
            if (farActive && errorEnergy < nearEnergy * 0.5)
            {
                for (var n = 0; n < _samplesPerFrame; n++)
                    output[n] = (short)(output[n] * _residualSuppression);
            }
        }
    }
}
