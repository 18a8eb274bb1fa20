using System;
using System.Linq;
using SyreVan.Common;
using SyreVan.EyeGaze.Desktop.Util;

namespace SyreVan.EyeGaze.Device
{
    /// <summary>
    /// Reduces small deviations and tremors in eyetracker output.
    /// </summary>
    public class GazeSmootherBase<T> : RecentValueCollection<T>
    {
        public GazeSmootherBase(Func<T, Point> getPointFromData)
        {
            _getPointFromData = getPointFromData;

            MaxPointAge = TimeSpan.FromMilliseconds(200);

            DeviationConst = 10;
        }

        readonly Func<T, Point> _getPointFromData;
        double _screenSize;

        /// <summary>
        /// Screen size, in pixels, roughly equivalent to sqrt(width*width+height*height).
        /// </summary>
        public double ScreenSize
        {
            get { return _screenSize; }
            set
            {
                if (_minScreenSize <= value && value <= _maxScreenSize)
                    _screenSize = value;
                else
                    Logger.Instance.Warn(string.Format("Attempted to set gaze smoother screen size to ridiculous value {0}", value));
            }
        }

        double _deviationConst;
        const double _minDeviationConst = 2.0f;
        const double _maxDeviationConst = 15;

        /// <summary>
        /// The minimum distance in pixels below which points are considered deviations.
        /// Common values range from 2-15.  If you find that small movements aren't registering
        /// in your output then try lowering this value.
        /// </summary>
        public double DeviationConst
        {
            get { return _deviationConst; }
            set { _deviationConst = Math.Min(Math.Max(_minDeviationConst, value), _maxDeviationConst); }
        }

        double _tremorReduction;
        const double _minTremorReduction = 0;
        const double _maxTremorReduction = 0.9;

        /// <summary>
        /// A value from 0 to 1 describing how much tremor reduction to apply. Default = 0.
        /// </summary>
        public double TremorReduction
        {
            get { return _tremorReduction; }
            set { _tremorReduction = Math.Min(Math.Max(_minTremorReduction, value), _maxTremorReduction); }
        }

        const double _minScreenSize = 640f;
        const double _maxScreenSize = 32000f;
        const double MaxDistanceRatio = 1;

        public Point GazePoint { get; private set; }

        public void AddPoint(T pointData, DateTime timeStamp)
        {
            var newPoint = _getPointFromData(pointData);

            if (ScreenSize == 0 || MaxPointAge == TimeSpan.Zero)
            {
                GazePoint = newPoint;
                return;
            }

            RemoveOldValues(timeStamp);

            if (newPoint.IsFinite())
            {
                AddValue(pointData, timeStamp);
            }
            else
            {
                newPoint = _previousPairs.Any()
                          ? _getPointFromData(_previousPairs.Last().Key)
                          : new Point();
            }

            var totalWeight = 0.0;
            var resultX = 0.0;
            var resultY = 0.0;

            for (var i = 0; i < _previousPairs.Count; ++i)
            {
                var p1 = _getPointFromData(_previousPairs[i].Key);
                var t1 = timeStamp - _previousPairs[i].Value;

                // distance points
                var t1Ratio = (MaxPointAge.TotalMilliseconds - t1.TotalMilliseconds) /
                              MaxPointAge.TotalMilliseconds;

                // value can be from 0 ~ 1
                var scaledDistance = MathEx.Distance(newPoint, p1) / ScreenSize;
                // only pass the point when a deviation exists
                scaledDistance *= DeviationConst;
                scaledDistance = scaledDistance > MaxDistanceRatio ? 0 : 1.0f - scaledDistance;

                var weight = t1Ratio * scaledDistance;

                resultX += p1.X * weight;
                resultY += p1.Y * weight;

                totalWeight += weight;
            }

            var p = new Point(resultX / totalWeight, resultY / totalWeight);

            if (TremorReduction > 0 && GazePoint.IsFinite() && p.IsFinite() && _previousPairs.Count > 1)
            {
                // calculate the distance ratio, 1 means the point is far away
                var deltaRatio = Math.Min(1, MathEx.Distance(p, GazePoint) / ScreenSize);

                // 0 means progressive to newPoint, while 1 means progressive to GazePoint
                var delta = (1 - deltaRatio * deltaRatio) * TremorReduction;

                p = new Point(p.X * (1 - delta) + GazePoint.X * delta, p.Y * (1 - delta) + GazePoint.Y * delta);
            }

            GazePoint = p;
        }
    }
}
