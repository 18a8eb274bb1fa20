/*
 * A calibrator whose targets the application draws itself. It runs through
 * ClientControlledCalibration with an animation callback, raises target events, and ends with
 * FinishCalibration or CancelCalibration.
 */
using System;
using System.Collections.Generic;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Calibration;

public interface IClientControlledCalibrator : ICalibratable
{
    void ClientControlledCalibration(IEyeGazeSettings settings, Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points);
    void FinishCalibration();
    void CancelCalibration();
    void KeyPressed();
    int FixationTime { get; }
    TimeSpan GetTargetTransitionTime(EyeGazeCalibrationSpeed speedSetting);
    event EventHandler<TargetChangedEventArgs> TargetChanged;
    event EventHandler<TargetStateChangedEventArgs> TargetStateChanged;
}
