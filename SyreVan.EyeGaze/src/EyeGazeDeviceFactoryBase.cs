/*
 * Abstract factory that keeps one camera service per camera type and routes capability queries,
 * device creation, firmware work, licensing and settings to the matching service. Derived classes
 * register services through AddCameraService. For an unregistered type, the queries go through
 * GetCS and fall back to an empty list, false or zero, while CreateEyeGazeDevice catches the
 * lookup failure and returns null. Monitor view models are chosen from the interfaces a monitor
 * implements, with a fixed edit-mode preview as the fallback. Disposal marks the factory disposed
 * and stops every registered service.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;

namespace SyreVan.EyeGaze
{
	public abstract class EyeGazeDeviceFactoryBase : DisposableBase, IEyeGazeDeviceFactory, IDisposable
	{
		/// <summary>
		/// Filled only through AddCameraService, with one service per camera type; auto-detection,
		/// cleanup and every per-type query look up or iterate these entries.
		/// </summary>
		private readonly Dictionary<EyeGazeCameraType, EyeGazeCameraServiceBase> _cameraServices;

		private bool _disposed;

		/// <summary>
		/// Lazy: the services' camera lists are read again each time the result is enumerated, so
		/// it includes cameras created after the call.
		/// </summary>
		public IEnumerable<IEyeGazeCamera> CurrentCameras => _cameraServices.Values.SelectMany((EyeGazeCameraServiceBase service) => service.Cameras);

		/// <summary>
		/// Returns a copied list, so later registrations don't appear in a result already handed
		/// out.
		/// </summary>
		public IEnumerable<EyeGazeCameraType> SupportedCameraTypes => _cameraServices.Keys.ToList();

		public IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(EyeGazeCameraType cameraType, bool isManufacturerCalibration)
		{
			// Like the other per-type queries below, a type with no registered service yields an
			// empty sequence rather than an exception.
			return GetCS(cameraType)?.GetSupportedCalibrationSpeeds(isManufacturerCalibration) ?? Enumerable.Empty<EyeGazeCalibrationSpeed>();
		}

		public IEnumerable<EyeGazeCalibrationPattern> GetSupportedCalibrationPatterns(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportedCalibrationPatterns ?? Enumerable.Empty<EyeGazeCalibrationPattern>();
		}

		public IEnumerable<EyeGazeCalibrationDisplay> GetSupportedCalibrationDisplays(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportedCalibrationDisplays ?? Enumerable.Empty<EyeGazeCalibrationDisplay>();
		}

		public IEnumerable<EyeGazeEyeType> GetSupportedEyeTypes(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportedEyeTypes ?? Enumerable.Empty<EyeGazeEyeType>();
		}

		public IEnumerable<EyeGazeSmoothing> GetSupportedSmoothingValues(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportedSmoothing ?? Enumerable.Empty<EyeGazeSmoothing>();
		}

		public bool SupportsLightsControl(EyeGazeCameraType cameraType)
		{
			// Unregistered types report false for this and the other capability flags below.
			return GetCS(cameraType)?.SupportsLightsControl ?? false;
		}

		public bool GetSupportsAutoAcceptTargets(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportsAutoAcceptTargets ?? false;
		}

		public bool SupportsReflectionReduction(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportsReflectionReduction ?? false;
		}

		public bool SupportsSettingIlluminationMode(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportsSettingIlluminationMode ?? false;
		}

		public bool GetSupportsManufacturerComputerControl(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportsManufacturerComputerControl ?? false;
		}

		public bool GetSupportsManufacturerCalibrationTargetSizes(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.SupportsManufacturerCalibrationTargetSizes ?? false;
		}

		public LastCalibrationInfo GetLastCalibrationInfo(IEyeGazeSettings settings)
		{
			return LastCalibrationInfo.Load(settings);
		}

		public IEyeGazeCalibrationProcess GetCalibrationProcess(bool isComputerControl, IEyeGazeSettings settings, ClosableViewModelBase parent)
		{
			return new EyeGazeCalibrationProcess(this, isComputerControl, settings, parent);
		}

		public MonitorViewModelBase CreateMonitorViewModel(bool usePositioningGuideStyle)
		{
			// Edit-mode preview with no live camera: both eyes are marked found and placed
			// symmetrically about the centre, at 0.375 and 0.625 (each 0.125 from 0.5), at height
			// 0.45, with a distance ratio of 0.
			return new EyeGazeCustomMonitorViewModel(new EditModeMonitor(), usePositioningGuideStyle, EyeGazeMonitorType.FaceMonitor)
			{
				EyesFound = true,
				DistanceRatio = 0.0,
				MonitorFrame = new CustomMonitorFrame
				{
					LeftEyeFound = true,
					RightEyeFound = true,
					LeftEye = new Common.Point(0.375, 0.45),
					RightEye = new Common.Point(0.625, 0.45)
				}
			};
		}

		public MonitorViewModelBase CreateMonitorViewModel(IEyeGazeMonitor eyeGazeMonitor, EyeGazeMonitorDisplayOptions options)
		{
			// A null options object means positioning-guide style on, the Default requested type
			// and no centring.
			bool usePositioningGuideStyle = options?.UsePositioningGuideStyle ?? true;
			EyeGazeMonitorType eyeGazeMonitorType = options?.RequestedType ?? EyeGazeMonitorType.Default;
			IEnumerable<EyeGazeMonitorType> availableMonitorImplementations = GetAvailableMonitorImplementations(eyeGazeMonitor);
			// If the requested type isn't offered, the first available one is used. With the
			// interface-based list that order is Face, Eyes, Auto, Video, so a custom monitor
			// falls back to Face. An empty list gives the enum's default value through
			// FirstOrDefault.
			if (!availableMonitorImplementations.Contains(eyeGazeMonitorType))
			{
				eyeGazeMonitorType = availableMonitorImplementations.FirstOrDefault();
			}
			switch (eyeGazeMonitorType)
			{
			// The casts below assume the monitor implements the interface for the chosen type; any
			// type not matched ends in the edit-mode preview.
			case EyeGazeMonitorType.AutoMonitor:
				return new EyeGazeAutoMonitorViewModel((IAutoEyeGazeMonitor)eyeGazeMonitor, options?.CentreMonitor ?? false);
			case EyeGazeMonitorType.VideoMonitor:
				return CreateVideoMonitorViewModel((IVideoEyeGazeMonitor)eyeGazeMonitor, usePositioningGuideStyle);
			case EyeGazeMonitorType.FaceMonitor:
			case EyeGazeMonitorType.EyesMonitor:
				return new EyeGazeCustomMonitorViewModel((ICustomEyeGazeMonitor)eyeGazeMonitor, usePositioningGuideStyle, eyeGazeMonitorType);
			default:
				return CreateMonitorViewModel(usePositioningGuideStyle);
			}
		}

		public IEnumerable<EyeGazeMonitorType> GetAvailableMonitorImplementations(IEyeGazeMonitor eyeGazeMonitor)
		{
			// A monitor that lists its own types overrides interface detection; Distinct drops
			// repeats.
			if (eyeGazeMonitor is IConditionalMonitors conditionalMonitorsCreator)
			{
				return conditionalMonitorsCreator.SupportedMonitorTypes.Distinct();
			}
			return GetAvailableMonitorImplementationsFromInterfaces(eyeGazeMonitor);
		}

		/// <summary>
		/// Lazy iterator, re-run on each enumeration, so Contains and FirstOrDefault above each
		/// walk it. A monitor implementing several interfaces yields all of their types.
		/// </summary>
		private IEnumerable<EyeGazeMonitorType> GetAvailableMonitorImplementationsFromInterfaces(IEyeGazeMonitor eyeGazeMonitor)
		{
			if (eyeGazeMonitor is ICustomEyeGazeMonitor)
			{
				yield return EyeGazeMonitorType.FaceMonitor;
				yield return EyeGazeMonitorType.EyesMonitor;
			}
			if (eyeGazeMonitor is IAutoEyeGazeMonitor)
			{
				yield return EyeGazeMonitorType.AutoMonitor;
			}
			if (eyeGazeMonitor is IVideoEyeGazeMonitor)
			{
				yield return EyeGazeMonitorType.VideoMonitor;
			}
		}

		public Task StartFirmwareUpdate(EyeGazeCameraType cameraType, string firmwarePath)
		{
			// An unregistered type gets an already completed task and nothing runs. Otherwise the
			// update runs on the thread pool, and an exception it throws surfaces through the
			// returned task.
			if (!_cameraServices.ContainsKey(cameraType))
			{
				return Task.FromResult(result: false);
			}
			return Task.Run(delegate
			{
				_cameraServices[cameraType].RunFirmwareUpdate(firmwarePath);
			});
		}

		public IDisposable HideAllAutoMonitors()
		{
			// Only monitors of the concrete AutoEyeGazeMonitor class contribute a hide token;
			// other monitor kinds are left as they are.
			return new HideAllAutoMonitorsList(CurrentCameras.Select((IEyeGazeCamera c) => c.Monitor).OfType<AutoEyeGazeMonitor>().Select((AutoEyeGazeMonitor auto) => auto.GetHideAutoEyeGazeMonitorToken()));
		}

		public TimeSpan GetTakeLastFrameTime(EyeGazeCameraType cameraType)
		{
			return GetCS(cameraType)?.TakeLastFrameTime ?? TimeSpan.Zero;
		}

		private EyeGazeCameraServiceBase GetCS(EyeGazeCameraType type)
		{
			if (!_cameraServices.ContainsKey(type))
			{
				return null;
			}
			return _cameraServices[type];
		}

		protected void AddCameraService(EyeGazeCameraType type, EyeGazeCameraServiceBase cameraService)
		{
			// Dictionary.Add throws ArgumentException if the type is already registered.
			_cameraServices.Add(type, cameraService);
			if (cameraService is IFirmwareDetector firmware)
			{
				firmware.FirmwareDetected += delegate(object s, FirmwareEventArgs args)
				{
					// Re-raised on this factory with the service's own sender, not the factory.
					this.FirmwareDetected?.Invoke(s, args);
				};
			}
		}

		public event EventHandler<FirmwareEventArgs> FirmwareDetected;

		public void SetLicence(EyeGazeCameraType cameraType, string licence)
		{
			if (_cameraServices.ContainsKey(cameraType))
			{
				_cameraServices[cameraType].SetLicence(licence);
			}
		}

		public void ApplySettings(IEyeGazeSettings settings)
		{
			// Only the selected camera's service receives the settings; an unregistered selection
			// does nothing.
			GetCS(settings.SelectedCamera)?.ApplySettings(settings);
		}

		public async Task<IEnumerable<EyeGazeCameraType>> AutoDetectCameras()
		{
			return await Task.Run(delegate
			{
				DateTime now = DateTime.Now;
				List<EyeGazeCameraType> detected = new List<EyeGazeCameraType>();
				// All checks run concurrently, and the lock is needed because List isn't safe for
				// concurrent Add. Each check logs its own exception, so one failing service
				// neither stops the others nor faults the task. Services that aren't
				// IAutoDetectable are never reported. Result order follows completion, not
				// registration.
				Parallel.Invoke(_cameraServices.Select<KeyValuePair<EyeGazeCameraType, EyeGazeCameraServiceBase>, Action>((KeyValuePair<EyeGazeCameraType, EyeGazeCameraServiceBase> service) => delegate
				{
					try
					{
						if (service.Value is IAutoDetectable && ((IAutoDetectable)service.Value).IsAvailable())
						{
							lock (detected)
							{
								detected.Add(service.Key);
							}
						}
					}
					catch (Exception ex)
					{
						Logger.Instance.Error($"Failed to auto detect {Enum.GetName(typeof(EyeGazeCameraType), service.Key)} - {ex}");
					}
				}).ToArray());
				Logger.Instance.Info($"Auto detected cameras = {string.Join(", ", detected)} in {(DateTime.Now - now).TotalSeconds} seconds");
				return detected;
			});
		}

		public IEyeGazeCamera CreateEyeGazeDevice(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl = false)
		{
			try
			{
				// After disposal this logs and returns null instead of using services that have
				// been stopped.
				if (!_disposed)
				{
					// An unregistered camera type makes the indexer throw, and that exception is
					// caught below, so callers get null.
					return _cameraServices[eyeGazeAccessMethod.SelectedCamera].CreateCamera(eyeGazeAccessMethod, isComputerControl);
				}
				Logger.Instance.Error("Attempted to create eye gaze camera on disposed eye gaze factory");
			}
			catch (Exception ex)
			{
				Logger.Instance.ErrorFormat("Failed to create eye gaze device: {0}", ex);
			}
			return null;
		}

		public void CleanUpCameras(IEyeGazeSettings eyeGazeAccessMethod)
		{
			// With null settings every service is stopped, as in the disposal path. Otherwise all
			// services except the selected camera's are stopped, so the active camera keeps
			// running.
			IEnumerable<KeyValuePair<EyeGazeCameraType, EyeGazeCameraServiceBase>> servicesToStop = ((eyeGazeAccessMethod == null) ? _cameraServices : _cameraServices.Where((KeyValuePair<EyeGazeCameraType, EyeGazeCameraServiceBase> s) => s.Key != eyeGazeAccessMethod.SelectedCamera));
			foreach (EyeGazeCameraServiceBase service in servicesToStop.Select((KeyValuePair<EyeGazeCameraType, EyeGazeCameraServiceBase> pair) => pair.Value))
			{
				EyeGazeCamera.TryWithLogging(service.StopService, "Failed to stop eye gaze service " + service.GetType().Name);
			}
		}

		public abstract Int32Rect PrimaryMonitorBounds { get; }

		public EyeGazeDeviceFactoryBase(IHardwareEvents hardwareEvents)
		{
			_cameraServices = new Dictionary<EyeGazeCameraType, EyeGazeCameraServiceBase>();
			// The flag is set before the services are stopped, so from then on CreateEyeGazeDevice
			// refuses new cameras.
			base.AddDisposeAction(delegate
			{
				_disposed = true;
				CleanUpCameras(null);
			});
		}

		public abstract CalibrationResult ShowCalibrationWindow(IEyeGazeCamera camera, IEyeGazeSettings settings, IClientControlledCalibrator calibrator, IEnumerable<CalibrationPointResult> recalibrationPoints, ClosableViewModelBase parent, LastCalibrationInfo lastCalibrationInfo = null);

		protected abstract MonitorViewModelBase CreateVideoMonitorViewModel(IVideoEyeGazeMonitor videoMonitor, bool usePositioningGuideStyle);

		private class EditModeMonitor : CustomEyeGazeMonitorBase
		{
			public override double MonitorImageScale => 1.0;
		}
	}
}
