/*
 * Maps a calibration pattern to target positions given as fractions of the display, with the outer
 * targets 0.05 in from each edge.
 */
using System;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;

namespace SyreVan.EyeGaze.Util
{
	public static class CalibrationExtensions
	{
		public static Point[] ToPointPositions(this EyeGazeCalibrationPattern pattern)
		{
			switch (pattern)
			{
			// The one-, five- and nine-point lists each start with the centre.
			case EyeGazeCalibrationPattern.OnePoint:
				return new Point[1]
				{
					new Point(0.5, 0.5)
				};
			case EyeGazeCalibrationPattern.FivePoint:
				return new Point[5]
				{
					new Point(0.5, 0.5),
					new Point(0.05, 0.05),
					new Point(0.95, 0.05),
					new Point(0.05, 0.95),
					new Point(0.95, 0.95)
				};
			case EyeGazeCalibrationPattern.NinePoint:
				// Centre, then the four corners, then the edge midpoints in the order left, top,
				// right, bottom.
				return new Point[9]
				{
					new Point(0.5, 0.5),
					new Point(0.05, 0.05),
					new Point(0.95, 0.05),
					new Point(0.05, 0.95),
					new Point(0.95, 0.95),
					new Point(0.05, 0.5),
					new Point(0.5, 0.05),
					new Point(0.95, 0.5),
					new Point(0.5, 0.95)
				};
			case EyeGazeCalibrationPattern.SixteenPoint:
				// A 4×4 grid on 0.05, 0.35, 0.65 and 0.95: first the inner four clockwise, then
				// the outer ring clockwise from the top-left corner.
				return new Point[16]
				{
					new Point(0.35, 0.35),
					new Point(0.65, 0.35),
					new Point(0.65, 0.65),
					new Point(0.35, 0.65),
					new Point(0.05, 0.05),
					new Point(0.35, 0.05),
					new Point(0.65, 0.05),
					new Point(0.95, 0.05),
					new Point(0.95, 0.35),
					new Point(0.95, 0.65),
					new Point(0.95, 0.95),
					new Point(0.65, 0.95),
					new Point(0.35, 0.95),
					new Point(0.05, 0.95),
					new Point(0.05, 0.65),
					new Point(0.05, 0.35)
				};
			default:
				// Any other pattern throws NotImplementedException.
				throw new NotImplementedException(string.Format("{0}({1})", "ToPointPositions", pattern));
			}
		}
	}
}
