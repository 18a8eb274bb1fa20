/*
 * Collects left and right eye samples for one calibration target and judges whether they are good
 * enough. Callers fill the public point lists. The averages, standard deviations and score are
 * computed on first read and then cached, so every sample should be added before any of them is
 * read; points added later are not reflected. Validate needs at least five samples per eye and a
 * standard deviation of at most 0.4 for each eye.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    public class CustomCalibrationData
    {
        /// <summary>
        /// The minimum number of calibration coordinates that must be captured in order for the calibration to be
        /// deemed valid
        /// </summary>
        private const int MinimumFramesRequired = 5;

        public List<Point> LeftPoints;
        public List<Point> RightPoints;
        
        /// <summary>
        /// The calibration target position in screen percent.
        /// </summary>
        public Point Target
        {
            get; set;
        }

        private Point? _leftAverage;
        /// <summary>
        /// The Left eye average position of the fixation points in screen percent
        /// </summary>
        internal Point LeftAverage
        {
            get { return _leftAverage ?? (_leftAverage = CalculateAverage(LeftPoints)).Value; }
        }

        private Point? _rightAverage;
        /// <summary>
        /// The Right eye average position of the fixation points in screen percent
        /// </summary>
        internal Point RightAverage
        {
            get { return _rightAverage ?? (_rightAverage = CalculateAverage(RightPoints)).Value; }
        }

        internal bool IsSufficientData
        {
            get { return LeftPoints.Count >= MinimumFramesRequired && RightPoints.Count >= MinimumFramesRequired; }
        }

        private double? _leftPointsStandardDev;
        /// <summary>
        /// Computed by MathStats from the raw LeftPoints list, including any NaN samples, unlike
        /// the averages, which drop them.
        /// </summary>
        internal double LeftPointsStandardDev
        {
            get { return _leftPointsStandardDev ?? (_leftPointsStandardDev = MathStats.GetStandardDev(LeftPoints)).Value; }
        }

        private double? _rightPointsStandardDev;
        internal double RightPointsStandardDev
        {
            get { return _rightPointsStandardDev ?? (_rightPointsStandardDev = MathStats.GetStandardDev(RightPoints)).Value; }
        }

        internal double Score
        {
            // Squares one minus the mean of both deviations; for example, deviations of 0.2 and
            // 0.4 give (1 - 0.3)^2 = 0.49, and zero spread gives 1.
            get { return (Math.Pow(1 - ((LeftPointsStandardDev + RightPointsStandardDev) * 0.5), 2)); }
        }

        /// <summary>
        /// This constructor leaves LeftPoints and RightPoints null, so IsSufficientData and the
        /// averages throw until both lists are assigned.
        /// </summary>
        public CustomCalibrationData()
        {

        }
        public CustomCalibrationData(Point target)
        {
            Target = target;

            LeftPoints = new List<Point>();
            RightPoints = new List<Point>();
        }

        internal bool Validate()
        {
            if (!IsSufficientData)
            {
                Logger.Instance.Info($"Eye tech custom calibration target {Target} failed due to insufficient data gathered");
                return false;
            }

            if (LeftPointsStandardDev > 0.4 || RightPointsStandardDev > 0.4)
            {
                Logger.Instance.Info($"Eye tech custom calibration target {Target} failed due to large distribution of data gathered");
                return false; 
            }

            return true;
        }

        private static Point CalculateAverage(List<Point> fixationPoints)
        {
            // NaN samples are dropped before averaging; if none remain, the result is a
            // parameterless Point rather than NaN.
            var filteredFixations = fixationPoints.Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y)).ToList();
            if (!filteredFixations.Any())
            {
                return new Point();
            }

            return new Point(filteredFixations.Average(p => p.X), filteredFixations.Average(p => p.Y));
        }
    }
}
