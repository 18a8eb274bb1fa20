/*
 * Calibrators that can report which existing calibration points need redoing.
 */
using System.Collections.Generic;

namespace SyreVan.EyeGaze.Calibration;

public interface ICanImproveCurrentCalibration : IHasDetailedCalibrationResults
{
    IEnumerable<CalibrationPointResult> GetPointsToImprove();
}
