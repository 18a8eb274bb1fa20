/*
 * Stores a calibration point's screen position and a quality score, and marks the point bad when
 * its score is below 0.9.
 */
using System;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Calibration
{
    public class CalibrationPointResult
    {
        const double MaxScore = 1;
        const double MinScore = 0;

        public CalibrationPointResult()
        {
        }

        public CalibrationPointResult(Point position, double score, bool limitScore = true)
        {
            Position = position;
            // With limitScore true, the raw value is treated as an error. Limit maps it to 1 minus
            // the value, clamped to 0..1, and CalculateScore cubes that. So 0.1 becomes 0.9 and
            // then 0.729, which IsBad flags. A raw value must stay below about 0.035 to reach 0.9.
            // With limitScore false, the value is stored as given and is not clamped.
            Score = limitScore ? CalculateScore(score) : score;
        }

        public Point Position { get; set; }

        public double Score { get; protected set; }

        public bool IsBad => Score < CalibratedScore;

        public bool ShowScores { get; set; } = true;

        public bool CanImprove { get; set; } = true;

        public override string ToString()
        {
            return $"{nameof(CalibrationPointResult)}[{Position}] = {Score}";
        }

        protected static double CalculateScore(double value)
        {
            return Math.Pow(Limit(value), 3);
        }

        public static double Limit(double value)
        {
            return Math.Min(MaxScore, Math.Max(MinScore, MaxScore - value));
        }

        const double CalibratedScore = 0.9;
    }
}
