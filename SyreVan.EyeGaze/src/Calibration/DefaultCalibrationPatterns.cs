/*
 * Supplies the standard calibration patterns and turns each one into target points in normalized
 * screen coordinates, where 0 and 1 are the screen edges and 0.5 is the centre. GetPoints builds
 * the larger patterns by extending smaller ones recursively, so the point order is fixed: the four
 * corner-area points first, then the centre, then the edge midpoints.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Calibration;

public static class DefaultCalibrationPatterns
{
    /// <summary>
    /// Yields the five patterns lazily in ascending point count, and each enumeration starts a
    /// fresh sequence.
    /// </summary>
    public static IEnumerable<EyeGazeCalibrationPattern> DefaultPatterns
    {
        get
        {
            yield return EyeGazeCalibrationPattern.OnePoint;
            yield return EyeGazeCalibrationPattern.TwoPoint;
            yield return EyeGazeCalibrationPattern.FourPoint;
            yield return EyeGazeCalibrationPattern.FivePoint;
            yield return EyeGazeCalibrationPattern.NinePoint;
        }
    }


    /// <summary>
    /// normalizedEdgeDistance is the inset from every edge and is not range-checked; with the
    /// default 0.1, TwoPoint gives (0.1, 0.1) and (0.9, 0.9).
    /// </summary>
    public static List<Point> GetPoints(EyeGazeCalibrationPattern pattern, double normalizedEdgeDistance = 0.1)
    {
        var d = normalizedEdgeDistance;
        switch (pattern)
        {
            case EyeGazeCalibrationPattern.OnePoint:
                return new List<Point>
                {
                    new Point(0.5, 0.5),
                };

            case EyeGazeCalibrationPattern.TwoPoint:
                return new List<Point>
                {
                    new Point(d, d),
                    new Point(1 - d, 1 - d),
                };

            // One diagonal pair comes first, then the opposite diagonal, so FourPoint starts with
            // the same two points as TwoPoint.
            case EyeGazeCalibrationPattern.FourPoint:
                return new List<Point>
                {
                    new Point(d, d),
                    new Point(1 - d, 1 - d),
                    new Point(1 - d, d),
                    new Point(d, 1 - d),
                };

            case EyeGazeCalibrationPattern.FivePoint:
                return GetPoints(EyeGazeCalibrationPattern.FourPoint, d)
                        .Concat(new[]
                        {
                            new Point(0.5, 0.5),
                        })
                        .ToList();

            // Appends the four edge midpoints to the five points, e.g. (0.5, 0.1) and (0.1, 0.5)
            // with the default inset.
            case EyeGazeCalibrationPattern.NinePoint:
                return GetPoints(EyeGazeCalibrationPattern.FivePoint, d)
                    .Concat(new[]
                    {
                        new Point(0.5, d),
                        new Point(d, 0.5),
                        new Point(0.5, 1 - d),
                        new Point(1 - d, 0.5)
                    })
                    .ToList();
        }
        // Any pattern value not handled above falls back to the FivePoint layout.
        return GetPoints(EyeGazeCalibrationPattern.FourPoint, d)
            .Concat(new[]
            {
                new Point(0.5, 0.5),
            })
            .ToList();
    }
}
