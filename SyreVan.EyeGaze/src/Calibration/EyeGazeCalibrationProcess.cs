/*
 * Runs one calibration session on a camera created from the device factory and records the outcome
 * in Result. Calibrate and ImproveCalibration both go through Recalibrate, which either lets the
 * device's calibrator run and blocks until it reports, or hands a client-controlled calibrator to
 * the factory's calibration window. CalculateCalibration acts only after a successful pass. The
 * dispose action registered in the constructor saves LastCalibrationInfo when Result counts as
 * success at that time.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Calibration;

internal class EyeGazeCalibrationProcess : DisposableBase, IEyeGazeCalibrationProcess
{
    public CalibrationResult Result { get; private set; }
    private readonly LastCalibrationInfo _lastCalibrationInfo;

    private readonly EyeGazeDeviceFactoryBase _deviceFactory;
    private readonly IEyeGazeSettings _eyeGazeSettings;
    private readonly ClosableViewModelBase _parent;
    private readonly IEyeGazeCamera _camera;

    private bool _disposed;

    internal EyeGazeCalibrationProcess(EyeGazeDeviceFactoryBase factory, bool isComputerControl,
        IEyeGazeSettings eyeGazeSettings, ClosableViewModelBase parent)
    {
        _deviceFactory = factory;

        // The camera belongs to this process and is disposed with it; a null camera makes
        // Recalibrate and ImproveCalibration report Failed.
        _camera = AddDisposable(factory.CreateEyeGazeDevice(eyeGazeSettings, isComputerControl));

        // Frame statistics are gathered only when the monitor exposes advanced frames; otherwise
        // _lastCalibrationInfo stays null and nothing is saved.
        if (_camera?.Monitor is IAdvancedCustomMonitor advMonitor)
        {
            _lastCalibrationInfo = AddDisposable(new LastCalibrationInfo(advMonitor, eyeGazeSettings));
        }
        
        AddDisposeAction(() =>
        {
            if (_lastCalibrationInfo != null && Result.IsSuccess())
            {
                _lastCalibrationInfo.Save();
            }
        });

        _eyeGazeSettings = eyeGazeSettings;
        _parent = parent;
        _disposed = false;
    }

    public void Calibrate()
    {
        Recalibrate(null);
    }

    public void Recalibrate(IEnumerable<CalibrationPointResult> recalibrationPoints)
    {
        // _disposed is set only in OnDispose, so after disposal, or with no camera, or a camera
        // that is not connected, no calibration is attempted.
        if (_disposed || _camera == null || _camera.Status != EyeGazeDeviceStatus.Connected)
        {
            Result = CalibrationResult.Failed;
            return;
        }

        var calibrator = _camera.Calibrator;

        // This is the device-driven path, taken when the calibrator is not client-controlled or
        // when the manufacturer's display is chosen even though the app could draw the targets.
        if (!(calibrator is IClientControlledCalibrator controlledCalibrator)
            || _eyeGazeSettings.CalibrationDisplay == EyeGazeCalibrationDisplay.Manufacturer)
        {
            // UnCalibrated serves as a sentinel that the handler overwrites once the calibrator
            // raises CalibrationResultReceived.
            Result = CalibrationResult.UnCalibrated;

            EventHandler<CalibrationResult> resultHandler = (s, r) => Result = r;

            try
            {
                calibrator.CalibrationResultReceived += resultHandler;

                calibrator.Calibrate(_eyeGazeSettings, recalibrationPoints);

                // Polls every 500 ms with no timeout, blocking the calling thread until the
                // calibrator reports something other than UnCalibrated.
                while (Result == CalibrationResult.UnCalibrated)
                {
                    Thread.Sleep(500);
                }
            }
            finally
            {
                // Unsubscribing in finally stops the handler from changing Result after this call,
                // even if Calibrate throws.
                calibrator.CalibrationResultReceived -= resultHandler;
            }
        }
        else
        {
            // On the client-controlled path, the factory's window drives the targets and returns
            // the final result; _lastCalibrationInfo may be null here.
            Result = _deviceFactory.ShowCalibrationWindow(_camera, _eyeGazeSettings,
                controlledCalibrator, recalibrationPoints, _parent, _lastCalibrationInfo);
        }
    }

    /// <summary>
    /// Redoes only the points the calibrator flags. For example, if two of nine points are flagged,
    /// just those two go to Recalibrate. The early exits are: Failed when unusable, NotSupported
    /// when the calibrator cannot improve, UnCalibrated when there are no previous results, and
    /// NoCalibrationRequired when nothing is flagged.
    /// </summary>
    public void ImproveCalibration()
    {
        if (_disposed
            || _camera == null
            || _camera.Status != EyeGazeDeviceStatus.Connected)
        {
            Result = CalibrationResult.Failed;
            return;
        }

        if (!(_camera.Calibrator is ICanImproveCurrentCalibration canImproveCurrentCalibration))
        {
            Result = CalibrationResult.NotSupported;
            return;
        }

        // A null result list counts as empty, i.e. no calibration yet.
        var results = canImproveCurrentCalibration.GetCalibrationPointResults() ?? Enumerable.Empty<CalibrationPointResult>();
        if (!results.Any())
        {
            Result = CalibrationResult.UnCalibrated;
            return;
        }

        var pointsToImprove = canImproveCurrentCalibration.GetPointsToImprove();
        if (!pointsToImprove.Any())
        {
            Result = CalibrationResult.NoCalibrationRequired;
            return;
        }

        Recalibrate(pointsToImprove);
    }


    /// <summary>
    /// True only when the calibrator implements IHasDetailedCalibrationResults and also reports
    /// support for it.
    /// </summary>
    public bool HasDetailedResults
    {
        get
        {
            if (_camera.Calibrator is IHasDetailedCalibrationResults detailedResults)
            {
                return detailedResults.DetailedCalibrationResultsSupported;
            }
            return false;
        }
    }

    /// <summary>
    /// Acts only after a ValidCalibration or Completed result and only for calibrators that need a
    /// calculation step; a false return downgrades Result to Failed, otherwise Result is left
    /// unchanged.
    /// </summary>
    public async Task CalculateCalibration()
    {
        if (Result == CalibrationResult.ValidCalibration || Result == CalibrationResult.Completed)
        {
            if (_camera.Calibrator is IRequiresCalibrationCalculation requiresCorrection)
            {
                if (!await requiresCorrection.CalculateCalibration())
                {
                    Logger.Instance.Error($"IRequiresCalibrationCalculation: Failed to calculate calibration");
                    Result = CalibrationResult.Failed;
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty sequence when the calibrator has no detailed results or returns null.
    /// </summary>
    public IEnumerable<CalibrationPointResult> GetDetailedResults()
    {
        return (_camera.Calibrator as IHasDetailedCalibrationResults)
            ?.GetCalibrationPointResults() ?? Enumerable.Empty<CalibrationPointResult>();
    }

    /// <summary>
    /// Finishes a client-controlled calibration and marks the process disposed; with a null camera
    /// or a calibrator that is not client-controlled, it returns before base.OnDispose.
    /// </summary>
    protected override void OnDispose()
    {
        if (_disposed || _camera == null)
        {
            return;
        }
        if (!(_camera.Calibrator is IClientControlledCalibrator calibrator))
        {
            return;
        }

        calibrator.FinishCalibration();
        _disposed = true;

        base.OnDispose();
    }
}
