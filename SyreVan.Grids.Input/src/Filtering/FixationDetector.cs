using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Filtering
{
    /// <summary>
    /// Responsible for detecting eye fixation zones within a collection of points
    /// </summary>
    public class FixationDetector
    {
        private readonly static TimeSpan _defaultFixationTime = TimeSpan.FromMilliseconds(600);
        private const double _minStartZoomDistanceSqrd = 600;
        private readonly List<Point> _previousPoints;
        private readonly Int32Rect? _bounds;
        private DateTime _fixationTimeStamp;

        /// <summary>
        /// Gets or sets the time it takes to fixate on a point
        /// </summary>
        /// <value>The fixation time.</value>
        public TimeSpan FixationTime { get; set; }

        public FixationDetector(Int32Rect? bounds = null, TimeSpan? fixationTime = null)
        {
            FixationTime = fixationTime ?? _defaultFixationTime;
            _previousPoints = new List<Point>();
            _bounds = bounds;
        }

        public void Update(Point point, DateTime timeStamp)
        {
            if (!_previousPoints.Any())
                _fixationTimeStamp = DateTime.Now;

            _previousPoints.Add(point);
        }

        /// <summary>
        /// Checks whether the point has stayed in the zone of the previous points for a minimum time period
        /// </summary>
        /// <param name="point">The <see cref="Point"/> of the current fixation</param>
        /// <returns>True if the point is within the fixation zone and <see cref="FixationTime"/> has elapsed</returns>
        public bool HasFixation(Point point)
        {
            var averagePoint = GetAverage();
            var testDuration = DateTime.Now - _fixationTimeStamp;
            var isInZone = MathEx.DistanceSqrd(averagePoint, point) < _minStartZoomDistanceSqrd;

            if (!isInZone)
            {
                ResetFixationTimer();
                return false;
            }

            return testDuration > FixationTime;
        }

        /// <summary>
        /// Determines if <paramref name="point"/> is outside an ellipse having a major axis radius of
        /// <paramref name="ellipseRadius"/> about the average of all points.
        /// </summary>
        /// <param name="point">The point to test</param>
        /// <param name="ellipseRadius">The radius about the average of all points</param>
        /// <returns>True if the point lies outside the radius</returns>
        public bool IsPointOutsideEllipse(Point point, double ellipseRadius)
        {
            return MathEx.DistanceSqrd(GetAverage(), point) > ellipseRadius * ellipseRadius;
        }

        public void ResetFixationTimer()
        {
            _previousPoints.Clear();
        }

        private bool IsValid(Point point)
        {
            return !double.IsNaN(point.X) && !double.IsNaN(point.Y);
        }

        private Point GetAverage()
        {
            if (!_previousPoints.Any())
                return new Point(double.NaN, double.NaN);

            var result = new Point(
                _previousPoints.Average(p => p.X),
                _previousPoints.Average(p => p.Y));

            if (_bounds != null)
                result = new EyeGaze.Util.ScaledRect(_bounds.Value, 1.0).SnapToOriginalRect(result);

            return result;
        }
    }
}
