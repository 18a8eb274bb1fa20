using System;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.ComponentModel;

namespace SyreVan.EyeGaze.Device
{
    // This class operates by monitoring FrameEventArgs to determine if
    // eye gaze is being found as we expect it, and validates against min/max
    // presumed valid blink times. 
    public class GenericBlinkDetector : IBlinkDetector
    {
        public GenericBlinkDetector(TimeSpan minBlinkTime, TimeSpan maxBlinkTime)
        {
            _minBlinkTime = minBlinkTime;
            _maxBlinkTime = maxBlinkTime;
            _pointBuffer = new List<KeyValuePair<Point, DateTime>>();
        }

        virtual protected bool IsGazeFound(FrameEventArgs args)
        {
            return args.GazeFound;
        }

        static TimeSpan _blinkStartTime = TimeSpan.FromMilliseconds(200);
        readonly TimeSpan _minBlinkTime;
        readonly TimeSpan _maxBlinkTime;
        Point _blinkPoint;
        Point _lastGazePoint;
        DateTime _timeStampLastChange;
        DateTime _timeStampLastTick;
        Boolean _gazeFoundLastTick;
        List<KeyValuePair<Point, DateTime>> _pointBuffer;

        # region IBlinkDetector
        public event EventHandler<ValueEventArgs<Point>> BlinkDetected;

        public void CheckForBlink(FrameEventArgs frame)
        {
            DateTime timeStamp = frame.TimeStamp;
            var gazeFound = IsGazeFound(frame);
            if (_timeStampLastTick == default(DateTime) || _timeStampLastTick == timeStamp)
            {
                // Ignore the first frame
                _timeStampLastTick = timeStamp;
                return;
            }

            if (timeStamp - _timeStampLastTick > _minBlinkTime)
            {
                _gazeFoundLastTick = gazeFound;
                _timeStampLastTick = _timeStampLastChange = timeStamp;
                return;
            }
            else
            {
                _timeStampLastTick = timeStamp;
            }

            if (gazeFound)
            {
                _lastGazePoint = frame.GazePoint;
                AddToPointBuffer(_lastGazePoint, frame.TimeStamp);
            }

            // Haven't changed state, so just return
            if (gazeFound == _gazeFoundLastTick) return;

            TimeSpan duration = timeStamp - _timeStampLastChange;
            _timeStampLastChange = timeStamp;
            _gazeFoundLastTick = gazeFound;

            // If gaze has now been found, see if this was a valid blink
            if (gazeFound)
            {
                if (duration > _minBlinkTime &&
                    duration < _maxBlinkTime)
                {
                    FireBlinkDetectedEvent();
                }
            }
            else
            {
                // Since we observe blink start times, we need to have a duration before
                // we notify. In this case, when a blink starts, save the last point before the blink started
                _blinkPoint = _pointBuffer.Count > 0 ? _pointBuffer[0].Key : new Point();
            }
        }

        void AddToPointBuffer(Point point, DateTime timeStamp)
        {
            _pointBuffer.Add(new KeyValuePair<Point, DateTime>(point, timeStamp));
            int removeIndex = 0;
            while (timeStamp - _pointBuffer[removeIndex].Value > _blinkStartTime)
            {
                ++removeIndex;
            }
            _pointBuffer.RemoveRange(0, removeIndex);
        }

        #endregion

        #region implementation
        private void FireBlinkDetectedEvent()
        {
            BlinkDetected?.Invoke(this, new ValueEventArgs<Point>(_blinkPoint));
        }
        #endregion
    }
}
