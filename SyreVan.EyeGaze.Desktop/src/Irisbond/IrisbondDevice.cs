/*
 * Connects to an Irisbond tracker through IrisbondWrapper, turns its gaze callbacks into the base
 * device's frame events, and keeps device settings in step with the hardware. Connect retries
 * starting while the camera is busy, and RefreshConnectionInternal waits for a lost tracker to
 * reappear before reconnecting. Callers only record smoothing, eye mode and calibration requests;
 * AdditionalProcessingOnCameraThread applies them later, comparing the intended values with the
 * last applied ones. OnDataReceived takes either the device's smoothed point or a software
 * smoother's output, and maps the raw distance factor to a clamped normalized distance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using IrisbondAPI;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Desktop.Irisbond;

internal class IrisbondDevice : EventDrivenEyeGazeDevice, IGazeAwareDevice
{
	/// <summary>
	/// Passed with OptimumDistance to CustomMonitorDistances, which clamps the normalized distance
	/// computed in OnDataReceived.
	/// </summary>
	private const double DistanceRange = 2;
	private const double OptimumDistance = 0;

	/// <summary>
	/// Bounds both the start retry loop in Connect and the tracker wait in
	/// RefreshConnectionInternal.
	/// </summary>
	private static readonly TimeSpan _connectionTimeout = TimeSpan.FromSeconds(60);

	private readonly CustomMonitorDistances _customMonitorDistances;

	private readonly GazeSmoother _lethargicSmoother;
	private readonly GazeSmoother _fierceSmoother;
	private readonly GazeSmoother _defaultSmoother;

	private readonly SingleTask _refreshTask;

	/// <summary>
	/// Smoothing value last sent to the device. The value -1 never matches a value that gets sent,
	/// so after Connect resets it, any non-negative Smoothing is applied again on the next
	/// camera-thread pass.
	/// </summary>
	private int _currentSmoothing = -1;

	/// <summary>
	/// Last start result, read by StatusText; null until Connect has tried to start.
	/// </summary>
	private START_STATUS? _connectionStatus;
	/// <summary>
	/// Eye mode last accepted by the device; null makes the intended mode differ, so it is
	/// reapplied.
	/// </summary>
	private CONTROLLING_EYE? _currentEyeTrackingType;
	private CONTROLLING_EYE _intendedEyeTrackingType;

	/// <summary>
	/// Starts at DateTime's minimum, so the first camera-thread pass checks the tracker at once.
	/// </summary>
	private DateTime _connectionValidationTimeStamp;

	/// <summary>
	/// Negative values select a software smoother in GetSmoother (-3 lethargic, -2 fierce, any
	/// other default) and use the raw gaze; zero or more is sent to the device instead.
	/// </summary>
	internal int Smoothing { get; set; }

	internal List<CalibrationPointResult>? Results { get; set; }

	internal IrisbondBlinkDetector BlinkDetector { get; }

	internal IrisbondTrackerType TrackerType { get; private set; }

	internal IrisbondDevice()
		: base(EyeGazeCameraType.Irisbond)
	{
		_lethargicSmoother = IrisbondSmoothing.CreateLethargicSmoother();
		_fierceSmoother = IrisbondSmoothing.CreateFierceSmoother();
		_defaultSmoother = IrisbondSmoothing.CreateDefaultSmoother();

		_customMonitorDistances = new CustomMonitorDistances(DistanceRange, OptimumDistance);

		_refreshTask = new SingleTask(RefreshConnectionInternal);
		BlinkDetector = new IrisbondBlinkDetector();
	}

	public override string StatusText =>
		_connectionStatus switch
		{
			START_STATUS.NO_CAMERA => StringTranslator.T("No camera detected", "Irisbond Error Messages"),
			START_STATUS.CAMERA_IN_USE => StringTranslator.T("In use by another program", "Irisbond Error Messages"),
			_ => base.StatusText,
		};

	protected override bool Connect()
	{
		// Clears the applied-state caches so the camera thread reapplies smoothing and eye mode to
		// the newly started device.
		_currentSmoothing = -1;
		_connectionStatus = null;
		_currentEyeTrackingType = null;

		// Stores the detected type in TrackerType and fails early with NO_CAMERA when none is
		// found, which StatusText then reports.
		if ((TrackerType = IrisbondWrapper.TryDetectTrackerType(IrisbondTrackerType.None)) == IrisbondTrackerType.None)
		{
			_connectionStatus = START_STATUS.NO_CAMERA;
			Logger.Instance.Info($"{nameof(IrisbondDevice)}: Tracker not detected.");
			return false;
		}

		IrisbondWrapper.SetLicense("YOUR_IRISBOND_LICENSE_KEY");

		DateTime timeout = DateTime.UtcNow.Add(_connectionTimeout);
		// Only CAMERA_IN_USE keeps looping, retrying every 200 ms until the 60-second deadline;
		// every other result returns at once.
		while (DateTime.UtcNow < timeout)
		{
			switch (_connectionStatus = IrisbondWrapper.Start())
			{
				case START_STATUS.START_OK:
					if (!IrisbondWrapper.AreLedLightsOn())
					{
						IrisbondWrapper.SwitchOnLedLights();
					}
					ResetTimer();
					// Calibration point results from an earlier session are dropped on each
					// successful start.
					Results = null;
					return true;
				case START_STATUS.CAMERA_IN_USE:
					Task.Delay(200).Wait();
					break;
				case START_STATUS.INVALID_LICENSE:
				case START_STATUS.INVALID_LICENSE_NO_INTERNET:
					Logger.Instance.Info($"{nameof(IrisbondDevice)} start function returned a invalid licence error");
					return false;
				case START_STATUS.NO_CAMERA:
				case START_STATUS.CAMERA_ERROR:
				case START_STATUS.QT_GUI_ERROR:
				case START_STATUS.HIRU_NEEDS_UPDATE:
					Logger.Instance.Warn($"{nameof(IrisbondDevice)} start status: {_connectionStatus}");
					return false;
				default:
					Logger.Instance.Error($"{nameof(IrisbondDevice)} start function returned unexpected START_STATUS result {_connectionStatus}");
					return false;
			}
		}

		// Reached only when the camera stayed in use until the deadline.
		Logger.Instance.Info($"{nameof(IrisbondDevice)}: start() returned {_connectionStatus}");
		return false;
	}

	public override void RefreshConnection() => _refreshTask.TryStartTask();

	/// <summary>
	/// Polls every 800 ms for up to 60 seconds. While no tracker is found, a connected device is
	/// stopped, and Reconnect runs only if a tracker appears before the deadline.
	/// </summary>
	private async Task RefreshConnectionInternal()
	{
		Logger.Instance.Trace($"{nameof(IrisbondDevice)}.{nameof(RefreshConnectionInternal)}() starting");

		IrisbondTrackerType trackerType = IrisbondTrackerType.None;
		DateTime timeout = DateTime.Now.Add(_connectionTimeout);
		while (DateTime.Now < timeout && (trackerType = IrisbondWrapper.TryDetectTrackerType(IrisbondTrackerType.None)) == IrisbondTrackerType.None)
		{
			if (Status == EyeGazeDeviceStatus.Connected)
			{
				Logger.Instance.Trace($"{nameof(IrisbondDevice)}.{nameof(RefreshConnectionInternal)}() requesting disconnection");
				Stop();
			}

			await Task.Delay(800);
		}

		Logger.Instance.Trace($"{nameof(IrisbondDevice)}.{nameof(RefreshConnectionInternal)}() finished status:{Status}, trackerTypeDetected:{trackerType}");

		if (trackerType != IrisbondTrackerType.None)
		{
			Reconnect();
		}
	}

	protected override void Disconnect() => IrisbondWrapper.Stop();

	protected override void AttachFrameEventHandlers() => IrisbondWrapper.DataReceived += OnDataReceived;

	protected override void DetachFrameEventHandlers() => IrisbondWrapper.DataReceived -= OnDataReceived;

	/// <summary>
	/// Only records the wish; the camera thread applies it in AdditionalProcessingOnCameraThread.
	/// </summary>
	public override void SetTrackingType(EyeGazeEyeType trackingType)
		=> _intendedEyeTrackingType = ConvertEyeTrackingType(trackingType);

	protected override void AdditionalProcessingOnCameraThread()
	{
		// Checks the tracker once per _connectionCheckFrequency; if it is gone, a refresh starts
		// and the rest of this pass is skipped.
		if (_connectionValidationTimeStamp < DateTime.Now)
		{
			_connectionValidationTimeStamp = DateTime.Now.Add(_connectionCheckFrequency);

			if (IrisbondWrapper.TryDetectTrackerType(TrackerType) == IrisbondTrackerType.None)
			{
				_refreshTask.TryStartTask();
				return;
			}
		}

		BlinkDetector.AdditionalProcessingOnCameraThread();

		// Negative values are handled in software, so they are never sent to the device.
		if (_currentSmoothing != Smoothing && Smoothing >= 0)
		{
			IrisbondWrapper.SetSmoothValue(Smoothing);
			// The tremor filter is set only for Hiru trackers, together with each smoothing
			// change.
			if (TrackerType == IrisbondTrackerType.Hiru)
			{
				IrisbondWrapper.SetTremorFilterValue(9);
			}
			_currentSmoothing = Smoothing;
		}

		if (_intendedEyeTrackingType != _currentEyeTrackingType)
		{
			// The current mode is updated only when the device accepts it, so a refused change is
			// retried on the next pass.
			if (IrisbondWrapper.SetUserEyeControlMode(_intendedEyeTrackingType))
			{
				_currentEyeTrackingType = _intendedEyeTrackingType;
			}
		}

		//Run calibration
		lock (_calibrationRequestLock)
		{
			// Runs the pending calibration here under the lock; clearing _calibrationFunc
			// afterwards is what releases the waiting DoCalibrationOnCameraThread.
			if (_calibrationFunc != null)
			{
				_calibrationResult = _calibrationFunc();
				_calibrationFunc = null;
			}
		}
	}

	private readonly object _calibrationRequestLock = new();
	private Func<CalibrationResult>? _calibrationFunc;
	private CalibrationResult _calibrationResult;

	/// <summary>
	/// Blocks the caller, polling every 500 ms, until the camera thread has run calibrationFunc,
	/// then returns its result. A new request replaces any pending one.
	/// </summary>
	internal CalibrationResult DoCalibrationOnCameraThread(Func<CalibrationResult> calibrationFunc)
	{
		lock (_calibrationRequestLock)
		{
			//Request handled on camera thread via AdditionalProcessingOnCameraThread
			_calibrationFunc = calibrationFunc;
			_calibrationResult = CalibrationResult.NOT_STARTED;
		}
		while (true)
		{
			System.Threading.Thread.Sleep(500); //Allow camera thread to process request
			lock (_calibrationRequestLock)
			{
				if (_calibrationFunc == null)
				{
					break;
				}
			}
		}
		return _calibrationResult;
	}

	private GazeSmoother GetSmoother() =>
		Smoothing switch
		{
			-3 => _lethargicSmoother,
			-2 => _fierceSmoother,
			_ => _defaultSmoother,
		};

	/// <summary>
	/// Called by IrisbondWrapper for each gaze frame once AttachFrameEventHandlers has subscribed.
	/// </summary>
	private void OnDataReceived(long timestamp,
		float pogX, float pogY, float pogRawX, float pogRawY,
		int screenWidth, int screenHeight,
		[MarshalAs(UnmanagedType.U1)] bool detectedL, [MarshalAs(UnmanagedType.U1)] bool detectedR,
		int resWidth, int resHeight,
		float leftEyeX, float leftEyeY, float leftEyeSize,
		float rightEyeX, float rightEyeY, float rightEyeSize,
		float distanceFactor)
	{
		ResetTimer();

		Point gazePoint;
		DateTime frameTime = DateTime.Now;

		if (Smoothing < 0)
		{
			var smoother = GetSmoother();
			// Uses the larger monitor side, e.g. 1920 for a 1920x1080 screen.
			smoother.ScreenSize = Math.Max(PrimaryMonitorBounds.Width, PrimaryMonitorBounds.Height);
			smoother.AddPoint(new Point(pogRawX, pogRawY), frameTime);
			gazePoint = smoother.GazePoint;
		}
		else
		{
			gazePoint = new Point(pogX, pogY);
		}

		// The frame counts as found when either eye is detected.
		var args = CreateFrameEventArgs(frameTime, detectedL || detectedR, gazePoint);

		args.NormalizedLeftEye = new Point(leftEyeX, leftEyeY);
		args.NormalizedRightEye = new Point(rightEyeX, rightEyeY);
		args.LeftEyeDiameter = leftEyeSize;
		args.RightEyeDiameter = rightEyeSize;
		args.LeftEyeFound = detectedL;
		args.RightEyeFound = detectedR;

		//Irisbond data comes in with a distance factor that is bound between -2.25^1.5 and 2.25^1.5
		//But we have no documentation as to what units those numbers map to... Protocol doesn't say
		//We have emperically tested the device as best as possible, and there does seem to be a relationship
		//where the distance factor is value of 2.25 ^ 1.5 where distance to the screen is approximately zero
		//The distance factor generally get's closer to zero movign further away, but using only the normalized value
		//of distance factor does not work for accurately measuring distance
		//Measurement tests instead indicate that distance appears to be linear/proportional beyond the
		//point in which the distance factor value is less than around 2.25^1.5
		//Additionally, when we pull in the eye x and eye y points, we can see that even when normalized in whatever
		//way we determine, they are also linear/proportional in relationship to the actual distance away from the monitor

		if (detectedL || detectedR)
		{
			// Raises the magnitude to the power 1.5 and flips the sign: a factor of 1 gives -1,
			// and a factor of -4 gives 8. Distance stays unset when neither eye is seen.
			double absFactor = Math.Abs(distanceFactor);
			double powerValue = Math.Pow(absFactor, 1.5);
			double adjustedValue = distanceFactor < 0 ? powerValue : -powerValue;
			args.NormalizedDistance = _customMonitorDistances.ToClampedNormalizedDistance(adjustedValue);
		}

		FireFrameReceived(args);
	}

	/// <summary>
	/// Any eye type other than left or right maps to CONTROL_ANY.
	/// </summary>
	private static CONTROLLING_EYE ConvertEyeTrackingType(EyeGazeEyeType type) =>
		type switch
		{
			EyeGazeEyeType.LeftEye => CONTROLLING_EYE.CONTROL_LEFT,
			EyeGazeEyeType.RightEye => CONTROLLING_EYE.CONTROL_RIGHT,
			_ => CONTROLLING_EYE.CONTROL_ANY,
		};
}
