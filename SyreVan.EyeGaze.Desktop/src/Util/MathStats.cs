using System.Collections.Generic;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Util
{
    internal static class MathStats
    {
        /// <summary>The standard deviation of the points' distances from their mean (0 for fewer than two points).</summary>
        public static double GetStandardDev(IEnumerable<Point> points)
        {
            var list = points?.ToList() ?? new List<Point>();
            if (list.Count < 2) return 0;
            var mean = new Point(list.Average(p => p.X), list.Average(p => p.Y));
            return Math.Sqrt(list.Sum(p => (p.X - mean.X) * (p.X - mean.X) + (p.Y - mean.Y) * (p.Y - mean.Y)) / list.Count);
        }
    }
}
