/*
 * Turns the Irisbond wrapper's blink callbacks into BlinkDetected events that carry the blink
 * position. SetBlinkParameters only records the requested bounds.
 * AdditionalProcessingOnCameraThread sends those bounds to the wrapper and subscribes or
 * unsubscribes the wrapper's blink event, so neither change takes effect until it next runs.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using System;

namespace SyreVan.EyeGaze.Desktop.Irisbond
{
    class IrisbondBlinkDetector : IBlinkDetector
    {
        public event EventHandler<ValueEventArgs<Point>> BlinkDetected;

        /// <summary>
        /// Target bounds hold what was last requested, and current bounds hold what was last sent
        /// to the wrapper. All four start at TimeSpan.Zero, so requesting zero bounds sends
        /// nothing.
        /// </summary>
        private TimeSpan _targetBlinkLowerBound;
        private TimeSpan _targetBlinkUpperBound;
        private TimeSpan _currentBlinkLowerBound;
        private TimeSpan _currentBlinkUpperBound;

        internal void SetBlinkParameters(TimeSpan lowerBound, TimeSpan upperBound)
        {
            _targetBlinkLowerBound = lowerBound;
            _targetBlinkUpperBound = upperBound;
        }

        internal void AdditionalProcessingOnCameraThread()
        {
            // The bounds are sent only when they differ from what was last sent. For example, a
            // request for 100 ms to 400 ms sends 0.1 and 0.4 once, and later calls send nothing
            // until the request changes.
            if (_currentBlinkLowerBound != _targetBlinkLowerBound || _currentBlinkUpperBound != _targetBlinkUpperBound)
            {
                IrisbondWrapper.SetBlinkConfiguration(_targetBlinkLowerBound.TotalSeconds, _targetBlinkUpperBound.TotalSeconds);
                _currentBlinkLowerBound = _targetBlinkLowerBound;
                _currentBlinkUpperBound = _targetBlinkUpperBound;
            }

            // This keeps the wrapper subscription matched to whether BlinkDetected has any
            // listeners, and it is rechecked on every call.
            if (BlinkDetected != null && !IrisbondWrapper.BlinkEventAttached)
            {
                IrisbondWrapper.BlinkDetected += OnBlinkDetected;
            }
            else  if (BlinkDetected == null && IrisbondWrapper.BlinkEventAttached)
            {
                IrisbondWrapper.BlinkDetected -= OnBlinkDetected;
            }
        }

        private void OnBlinkDetected(int x, int y, int screenWidth, int screenHeight)
        {
            // The screen width and height from the wrapper are dropped, and only x and y reach
            // listeners.
            BlinkDetected?.Invoke(this, new ValueEventArgs<Point>(new Point(x, y)));
        }
    }
}
