/*
 * Turns raw EyeTech distance readings into a smoothed ratio around the device's best distance.
 * Readings outside 0 to 1000, or sudden drops below 70% of the recent average, are rejected. The
 * last five accepted readings are averaged and mapped onto -1 to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    internal class EyeTechDistanceMonitor
    {
        private readonly List<double> _previousDistances = new List<double>();

        private readonly EyeTechDevice _device;

        /// <summary>
        /// Counts consecutive drop rejections. After 15 of them, a low reading is accepted, so a
        /// real move closer is not blocked for ever.
        /// </summary>
        private int _rejectedPointCount;

        /// <summary>
        /// Total width of the mapped band; half of it, 12, on each side of the best distance maps
        /// to -1 or 1.
        /// </summary>
        public const double DistanceRange = 24.0;

        internal EyeTechDistanceMonitor(EyeTechDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Example: recent average 60 and BestDistance 55 give (60 - 55) / 12 = 0.42. Averages 12
        /// or more from the best distance are clamped to -1 or 1.
        /// </summary>
        public double? CalculateDistanceRatio(double distance)
        {
            if (!DistanceOk(distance))
            {
                return null;
            }
            _previousDistances.Add(distance);

            if (_previousDistances.Count > 5)
            {
                _previousDistances.RemoveAt(0);
            }

            var range = DistanceRange / 2.0;

            var centeredDistance = _previousDistances.Average() - _device.BestDistance;
            return(Math.Min(Math.Max(centeredDistance / range, -1),1));
        }

        private bool DistanceOk(double newDistance)
        {
            if (newDistance <= 0 || newDistance >= 1000)
            {
                return false;
            }

            if (_previousDistances.Any())
            {
                var avg = _previousDistances.Average();
                // With an average of 60, readings under 42 are rejected until 15 in a row have
                // been refused.
                if (newDistance < (0.7 * avg) && _rejectedPointCount < 15)
                {
                    _rejectedPointCount++;
                    return false;
                }
            }

            // Any accepted reading resets the run of rejections.
            _rejectedPointCount = 0;
            return true;
        }
    }
}
