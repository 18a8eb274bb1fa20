/*
 * Exposes the Alea tracker as an eye-gaze camera service. The constructor builds one device,
 * calibrator, blink detector and combined monitor, and each created camera reuses them.
 * CreateCameraInternal applies the calibration profile, remote-calibration flag, smoothing,
 * streaming mode and blink timing to the device or wrapper, then wraps the shared objects in an
 * EyeGazeCamera. The remaining members report the speeds, patterns, eye types, displays, smoothing
 * levels and monitor types this tracker offers. IsAvailable checks for the install and the device.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.Alea;

public class AleaCameraService : EyeGazeCameraServiceBase, IAutoDetectable
{
    readonly AleaDevice _device;
    readonly AleaCalibrator _calibrator;
    readonly CustomAndAutoEyeGazeMonitor _monitor;
    readonly AleaBlinkDetector _blinkDetector;
    bool _isIntelligazeControlled = true;

    public AleaCameraService(IHardwareEvents hardwareEvents): base(hardwareEvents)
    {
        // One blink detector is shared by the device and, when blink detection is enabled, by each
        // created camera.
        _blinkDetector = new AleaBlinkDetector();
        _device = new AleaDevice(_blinkDetector);
        _calibrator = new AleaCalibrator(_device);
        _monitor = new (
            new AutoEyeGazeMonitor(new AleaAutoMonitor()), 
            new AleaCustomMonitor(),
            SupportedMonitorTypes);
    }

    protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod,
        bool isComputerControl)
    {
        var remoteCalibration = eyeGazeAccessMethod.AleaCalibrationSetting == AleaCalibrationSetting.Remote;
        // The profile name is the parent folder of the stored-calibrations folder; for
        // ".../Profile/Calibrations" it is "Profile".
        var calibrationProfile =
            Path.GetFileName(
                Path.GetDirectoryName(eyeGazeAccessMethod.GetStoredCalibrationsFolder()));
        // Options and smoothing are set before Start.
        _device.SetCalibrationOptions(calibrationProfile, remoteCalibration);
        _device.SetSmoothing(eyeGazeAccessMethod.Smoothing);
        _device.Start();
        // Data streaming is turned off only when manufacturer computer control is both selected in
        // the settings and in use for this camera.
        AleaWrapper.IsStreamingData = !(eyeGazeAccessMethod.UsingManufacturerComputerControl && isComputerControl);
        AleaWrapper.SetMinMaxBlinkTime(eyeGazeAccessMethod.BlinkTimeLowerBound, eyeGazeAccessMethod.BlinkTimeUpperBound);
        return new(_device, _calibrator, _monitor, eyeGazeAccessMethod.UseBlinkDetection ? _blinkDetector : null, _hardwareEvents);
    }

    public override void StopService()
    {
        _device.Stop(true);
    }

    public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration)
    {
        if (!isManufacturerCalibration)
        {
            return EyeGazeCameraServiceBase.AllCalibrationSpeeds;
        }

        // Manufacturer calibration offers only Fast and Slow; client-drawn calibration offers
        // every speed.
        return new List<EyeGazeCalibrationSpeed>
        {
            EyeGazeCalibrationSpeed.Fast,
            EyeGazeCalibrationSpeed.Slow
        };
    }

    public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
    {
        get
        {
            yield return EyeGazeCalibrationPattern.One;
            yield return EyeGazeCalibrationPattern.Five;
            yield return EyeGazeCalibrationPattern.Nine;
            yield return EyeGazeCalibrationPattern.Sixteen;
        }
    }

    public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
    {
        get
        {
            yield return EyeGazeEyeType.Brown;
            yield return EyeGazeEyeType.BrownGlasses;
            yield return EyeGazeEyeType.Blue;
            yield return EyeGazeEyeType.BlueGlasses;
            yield return EyeGazeEyeType.Green;
        }
    }

    public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays
    {
        get { return CustomCalibrationDisplays.Concat(ManufacturerCalibrationDisplays); }
    }

    public override IEnumerable<EyeGazeSmoothing> SupportedSmoothing
    {
        // Every smoothing level except Custom.
        get { return AllSmoothingValues.Except(new[] { EyeGazeSmoothing.Custom }); }
    }

    public override bool SupportsManufacturerComputerControl => true;

    static IEnumerable<EyeGazeMonitorType> SupportedMonitorTypes()
    {
        // Without version information no monitor types are offered; versions at or above the
        // eye-status minimum add Mini and StandAloneMini to Web.
        var ver = AleaWrapper.VersionInfo;
        if (ver != null)
        {
            if (ver >= AleaWrapper.MinEyeStatusSupportVersion)
            {
                yield return EyeGazeMonitorType.Mini;
                yield return EyeGazeMonitorType.StandAloneMini;
            }

            yield return EyeGazeMonitorType.Web;
        }
    }

    public bool IsAvailable()
    {
        // The device check needs the install path, so a missing installation reports unavailable
        // without probing for the device.
        if (!AleaWrapper.IsIntelligazeInstalled(out var intelligazeInstallPath))
        {
            return false;
        }

        return AleaWrapper.IsDeviceDetected(intelligazeInstallPath);
    }
}
