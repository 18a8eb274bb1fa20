/*
 * Calibrate starts a pass, optionally for given points; the outcome arrives later through
 * CalibrationResultReceived.
 */
using System;
using System.Collections.Generic;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Calibration;

public interface ICalibratable
{
    event EventHandler<CalibrationResult> CalibrationResultReceived;
    void Calibrate(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> points);
}
