/*
 * Removes DC offset and low rumble from microphone samples before echo cancellation: a one-pole
 * high-pass filter (cut-off about 80 Hz at the call's 8 kHz), applied in place. Its state carries
 * over from frame to frame.
 */
namespace SyreVan.GridPhone.WebRtcPort
{
    public class HighPassFilter
    {
        private const float Pole = 0.94f;
        private float _lastInput;
        private float _lastOutput;

        public void Filter(short[] samples, int count)
        {
            for (var i = 0; i < count; i++)
            {
                var input = (float)samples[i];
                _lastOutput = Pole * (_lastOutput + input - _lastInput);
                _lastInput = input;
                samples[i] = Saturate(_lastOutput);
            }
        }

        internal static short Saturate(float value) =>
            value > short.MaxValue ? short.MaxValue : value < short.MinValue ? short.MinValue : (short)value;
    }
}
