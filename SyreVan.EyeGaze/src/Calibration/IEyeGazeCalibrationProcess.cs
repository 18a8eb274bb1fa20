/*
 * Public face of a calibration session: run or improve a calibration, read Result and the point
 * results, run any calculation step, then dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Calibration;

public interface IEyeGazeCalibrationProcess : IDisposable
{
    void Calibrate();
    void Recalibrate(IEnumerable<CalibrationPointResult> recalibrationPoints);
    void ImproveCalibration();
    CalibrationResult Result { get; }
    bool HasDetailedResults { get; }
    IEnumerable<CalibrationPointResult> GetDetailedResults();
    Task CalculateCalibration();
}
