/*
 * Supplies SeeTech cameras. One device and one auto-positioned monitor are owned for the service's
 * lifetime and reused by every camera it creates. Creating a camera pushes blink time and eye type
 * to the device, starts it when the native library can load, sets smoothing, and wraps all of it
 * in an EyeGazeCamera with a fresh calibrator. StopService stops that same device. The capability
 * properties list the patterns, eye types and displays on offer, while calibration speeds are
 * empty.
 */
using System;
using System.Collections.Generic;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.SeeTech;

public class SeeTechCameraService : EyeGazeCameraServiceBase
{
    /// <summary>
    /// Passed twice to EyeGazeCamera, since SeeTechDevice is both the polling device and the
    /// IBlinkDetector.
    /// </summary>
    private readonly SeeTechDevice _device;
    private readonly AutoEyeGazeMonitor _monitor;

    public SeeTechCameraService(IHardwareEvents hardwareEvents)
        : base(hardwareEvents)
    {
        _device = new SeeTechDevice();
        _monitor = new AutoEyeGazeMonitor(new SeeTechMonitor());
    }

    protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl)
    {
        // If the DLL cannot load, the device is neither configured nor started, yet a camera is
        // still returned.
        if (SeeTechWrapper.LibraryExists)
        {
            // Only the lower bound of the blink time is used, truncated to whole milliseconds;
            // 250.7 ms becomes 250.
            _device.SetBlinkTime((int)(eyeGazeAccessMethod.BlinkTimeLowerBound.TotalMilliseconds));
            _device.SetTrackingType(eyeGazeAccessMethod.SelectedEyeType);

            _device.Start();
        }

        // Runs whether or not the library loaded. An unknown smoothing value throws here, after
        // the device may already have started.
        SetSmoothing(eyeGazeAccessMethod.Smoothing);

        return new EyeGazeCamera(_device, new SeeTechCalibrator(), _monitor, _device, _hardwareEvents);
    }

    public override void StopService()
    {
        _device.Stop(true);
    }

    public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration)
    {
        // Yields nothing, whatever the flag, so no calibration speed choices are offered.
        yield break;
    }

    public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
    {
        get
        {
            yield return EyeGazeCalibrationPattern.Two_Point;
            yield return EyeGazeCalibrationPattern.Five_Point;
            yield return EyeGazeCalibrationPattern.Tobii_Nine_Point;
        }
    }

    public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
    {
        get
        {
            yield return EyeGazeEyeType.Both;
            yield return EyeGazeEyeType.Left;
            yield return EyeGazeEyeType.Right;
        }
    }

    public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays
    {
        get { return ManufacturerCalibrationDisplays; }
    }

    public override bool SupportsAutoAcceptTargets
    {
        get { return false; }
    }

    /// <summary>
    /// Across the four presets, a larger DeviationConst pairs with a shorter MaxPointAge, from 5
    /// and 1000 ms for Nilsson to 12 and 300 ms for Fast. None clears the smoother, so GetFrame
    /// uses the library's gazePoint instead of smoothing gazePointRaw.
    /// </summary>
    private void SetSmoothing(EyeGazeSmoothing smoothing)
    {
        switch (smoothing)
        {
            case EyeGazeSmoothing.Nilsson:
                _device.Smoother = new GazeSmoother
                {
                    DeviationConst = 5,
                    MaxPointAge = TimeSpan.FromMilliseconds(1000)
                };
                break;
            case EyeGazeSmoothing.Somewhere_Over_the_Rainbow:
                _device.Smoother = new GazeSmoother
                {
                    DeviationConst = 7,
                    MaxPointAge = TimeSpan.FromMilliseconds(750)
                };
                break;
            case EyeGazeSmoothing.Storybook:
                _device.Smoother = new GazeSmoother
                {
                    DeviationConst = 9,
                    MaxPointAge = TimeSpan.FromMilliseconds(500)
                };
                break;
            case EyeGazeSmoothing.Fast:
                _device.Smoother = new GazeSmoother
                {
                    DeviationConst = 12,
                    MaxPointAge = TimeSpan.FromMilliseconds(300)
                };
                break;
            case EyeGazeSmoothing.None:
                _device.Smoother = null;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(smoothing));
        }
    }
}
