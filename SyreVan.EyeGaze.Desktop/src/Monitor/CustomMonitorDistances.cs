namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>
    /// Turns a camera's distance readings into the monitor's distance scale: 0.5 at the optimum distance,
    /// 0 and 1 half the range nearer and farther, clamped to that scale.
    /// </summary>
    public class CustomMonitorDistances
    {
        private readonly double _range;
        private readonly double _optimum;

        public CustomMonitorDistances(double range, double optimumDistance)
        {
            _range = range;
            _optimum = optimumDistance;
        }

        /// <summary>The eye's distance on the monitor's scale; null when there is no reading.</summary>
        public double? ToClampedNormalizedDistance(double? distance)
        {
            if (!distance.HasValue || double.IsNaN(distance.Value))
            {
                return null;
            }
            return Math.Min(1, Math.Max(0, (distance.Value - _optimum) / _range + 0.5));
        }

        /// <summary>The mean of the eyes' distances that were read, on the monitor's scale; null when neither was.</summary>
        public double? ToClampedNormalizedDistance(double? leftDistance, double? rightDistance)
        {
            if (leftDistance.HasValue && rightDistance.HasValue)
            {
                return ToClampedNormalizedDistance((leftDistance.Value + rightDistance.Value) / 2);
            }
            return ToClampedNormalizedDistance(leftDistance ?? rightDistance);
        }
    }
}
