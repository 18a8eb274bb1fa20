/*
 * Calibrators that expose per-point results, plus a flag saying whether the device supports them.
 */
using System.Collections.Generic;

namespace SyreVan.EyeGaze.Calibration;

public interface IHasDetailedCalibrationResults
{
    IEnumerable<CalibrationPointResult> GetCalibrationPointResults();
    bool DetailedCalibrationResultsSupported { get; }
}
