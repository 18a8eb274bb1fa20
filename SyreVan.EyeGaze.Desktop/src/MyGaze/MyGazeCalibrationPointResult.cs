/*
 * Wraps a calibration point result with its point number. For one- or two-point calibrations, it
 * also remaps the raw score through a fitted curve.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using System;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.MyGaze
{
    public class MyGazeCalibrationPointResult : CalibrationPointResult
    {
        public int PointNumber { get; private set; }

        public MyGazeCalibrationPointResult(Point point, double score, int pointCount, int pointNumber) : base(point, score, true) 
        {   PointNumber = pointNumber;

            // For a positive raw score, a larger score gives a lower result, clamped to 0..0.99.
            // Any other pointCount skips the rescaling here.
            if (pointCount == 1)
                Score = Math.Max(0, Math.Min(0.99, (0.3744615 + 0.6063679 / (1 + Math.Pow(score / 3.112379e-12, 1.179935)))));
            else if (pointCount == 2)
                Score = Math.Max(0, Math.Min(0.99, ( 0.2394095 + 0.7852175 / (1 + Math.Pow(score / 0.000444405, 0.6857661)))));

        }
    }
}
