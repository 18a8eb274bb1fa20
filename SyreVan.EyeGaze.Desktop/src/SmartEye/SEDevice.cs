/*
 * Runs a SmartEye tracker as an event-driven gaze device. Connect starts the SmartEye process,
 * opens the RPC link, validates and sends a world model, and force-applies all settings before
 * opening the data stream on port 5001. Each packet from that stream goes to OnDataPacketReceived.
 * It reads eye selection and smoothing under the settings lock, smooths the two per-eye screen
 * intersections into one point and fires a basic frame. At most once per 300 ms it also adds
 * distance, eye visibility and head angle, raises AdvancedFrame and stores the frame. Other
 * threads stage settings through UpdateSettings; the camera thread later compares them with the
 * applied copy and sends only what changed, with tracking disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyreVan.Common.Extensions;
using SyreVan.Configuration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using SyreVan.EyeGaze.Desktop.Util.KnownDevice;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public class SEDevice : EventDrivenEyeGazeDevice, IGazeAwareDevice
    {
        /// <summary>
        /// Minimum gap between advanced-frame refreshes; basic frames are not throttled.
        /// </summary>
        private static readonly TimeSpan _advancedFrameRefreshTime = TimeSpan.FromMilliseconds(300);

        public SEDevice()
            : base(EyeGazeCameraType.SmartEye)
        {
            // Bounds passed to ToClampedNormalizedDistance when the average eye z is turned into a
            // normalized distance.
            _customMonitorDistances = new CustomMonitorDistances(0.6, 0.65);
        }

        /// <summary>
        /// Set in Connect after validation against the primary monitor bounds; packet handling uses
        /// it to map world intersections to screen points.
        /// </summary>
        public SEWorldModel WorldModel { get; private set; }

        public bool SupportsSettingIlluminationMode()
        {
            return _supportsSettingIlluminationMode;
        }

        public AdvancedFrameEventArgs GetLastFrame()
        {
            // Returns the frame stored at the last advanced refresh, so it can lag the live stream
            // by up to the refresh interval.
            return _lastFrameStorage.GetLastFrame(); 
        }

        public event EventHandler<AdvancedFrameEventArgs> AdvancedFrame;

        #region Connection Management

        protected override bool Connect()
        {
            if (SEWrapper.StartSmartEyeProcess(false) == false)
            {
                return false;
            }

            if (SEWrapper.ConnectRpcService() == false)
            {
                return false;
            }

            var knownDevice = KnownDevices.GetDeviceInfo();

            // Used only in the connection log line.
            string machineIdentifier = (knownDevice != null) ? knownDevice.FriendlyName + " (Known Device)" : WmiWrapper.ComputerSystemProductName;

            // Query World model
            WorldModel = (SEWrapper.GetWorldModel() ?? new SEWorldModel()).Validate(PrimaryMonitorBounds, knownDevice);
            // A failed SetWorldModel is only logged, and connection continues with the locally
            // validated model. When the device returns no model, a default SEWorldModel is
            // validated instead.
            if (SEWrapper.SetWorldModel(WorldModel) == false)
            {
                Logger.Instance.Error("SEDevice: Failed to set world model");
            }

            // Must be read before ApplyPendingSettingsChanges, which skips illumination changes
            // when this is false.
            _supportsSettingIlluminationMode = SEWrapper.SupportsSettingIlluminationMode("Connect");
            

            // forceApply sends every staged setting, so the new tracker session matches the staged
            // values whatever an earlier session had.
            if (ApplyPendingSettingsChanges(forceApply: true) == false)
            {
                return false;
            }

            // The smoother is built from the validated WorldModel, so it has to come after the
            // model is set.
            _smoothing = new SESmoother(WorldModel);
            // Requests the identifiers that OnDataPacketReceived reads from each packet.
            _dataStream = new SEDataStream(GetDataStreamIdentifiers(), 5001, "SE Data Stream");

            Logger.Instance.Info("Connected to SE Device AI-X, Machine: \"" + machineIdentifier + "\"");
            Logger.Instance.Info($"WorldModel.Screen: {WorldModel.Screen}");
            Logger.Instance.Info($"WorldModel.Margins: {WorldModel.ScreenMargins}");

            return true;
        }

        protected override bool IsConnectedInternal()
        {
            // Counts as connected when the main stream runs and, if a blink stream exists, that
            // stream runs too.
            return (_dataStream.IsRunning && (_blinkStream == null || _blinkStream.IsRunning));
        }

        private static IEnumerable<SEOutputDataId> GetDataStreamIdentifiers()
        {
            yield return SEOutputDataId.SEHeadPosition;

            yield return SEOutputDataId.SELeftEyelidState;
            yield return SEOutputDataId.SERightEyelidState;

            yield return SEOutputDataId.SELeftGazeDirectionQ;
            yield return SEOutputDataId.SERightGazeDirectionQ;

            yield return SEOutputDataId.SEEstimatedLeftEyePosition;
            yield return SEOutputDataId.SEEstimatedRightEyePosition;

            yield return SEOutputDataId.SELeftClosestWorldIntersection;
            yield return SEOutputDataId.SERightClosestWorldIntersection;
        }

        protected override void AttachFrameEventHandlers()
        {
            _dataStream.DataPacketReceived += OnDataPacketReceived;
        }

        protected override void DetachFrameEventHandlers()
        {
            _dataStream.DataPacketReceived -= OnDataPacketReceived;
        }

        protected override void AdditionalProcessingOnCameraThread()
        {
            // On the camera thread, a failed settings change is not retried here; recovery is
            // handed to base.Reconnect.
            if (ApplyPendingSettingsChanges(forceApply:false) == false)
            {
                Logger.Instance.Error("SEDevice failed to restart tracking while processing settings changes");
                base.Reconnect();
                return;
            }
        }

        /// <summary>
        /// Only stages the settings. Nothing reaches the tracker until ApplyPendingSettingsChanges
        /// runs.
        /// </summary>
        internal void UpdateSettings(IDeviceSettings settings)
        {
            lock (_deviceSettingsLock)
            {
                _deviceSettingsToApply.ApplySettings(settings);
            }
        }

        /// <summary>
        /// Reads the applied folder, not the staged one.
        /// </summary>
        internal String GetCalibrationStorageFolder()
        {
            lock (_deviceSettingsLock)
            {
                return _deviceSettings.GetStoredCalibrationsFolder();
            }
        }

        /// <summary>
        /// Reads the staged value, so SEMonitor's list of monitor types reflects a change before it
        /// is applied.
        /// </summary>
        internal bool IsReflectionReductionEnabled()
        {
            lock (_deviceSettingsLock)
            {
                return _deviceSettingsToApply.ReflectionReduction;
            }
        }

        /// <summary>
        /// Writes the applied copy directly, so the next packet's GetDeviceFrameSettings sees the
        /// new eye selection without going through the compare-and-apply step.
        /// </summary>
        public override void SetTrackingType(EyeGazeEyeType trackingType)
        {
            lock (_deviceSettingsLock)
            {
                _deviceSettings.SelectedEyeType = trackingType;
            }
        }

        /// <summary>
        /// Under the lock, finds which of three settings differ between the staged and applied
        /// copies (all three when forceApply), then copies staged into applied. Outside the lock,
        /// it sends only the differing values to the tracker. Example: staged ReflectionReduction
        /// true, applied false, others equal: only SetReflexModeInternal(true) runs. It returns
        /// DisableTrackingWhile's result when something changed, and true otherwise.
        /// </summary>
        internal bool ApplyPendingSettingsChanges(bool forceApply= false)
        {
            bool? newReflectionReduction = null;
            IlluminationMode? newIlluminationMode = null;
            string newCalibrationStorage = null;

            bool? enableBlinkStream = null;

            // Cross-Thread Synchronisation Point:
            lock (_deviceSettingsLock)
            {
                if (forceApply || (_deviceSettings.ReflectionReduction != _deviceSettingsToApply.ReflectionReduction))
                {
                    newReflectionReduction = _deviceSettingsToApply.ReflectionReduction;
                }

                if (forceApply || (_deviceSettings.IlluminationMode != _deviceSettingsToApply.IlluminationMode))
                {
                    newIlluminationMode = _deviceSettingsToApply.IlluminationMode;
                }

                if (forceApply || (_deviceSettings.GetStoredCalibrationsFolder() != _deviceSettingsToApply.GetStoredCalibrationsFolder()))
                {
                    newCalibrationStorage = _deviceSettingsToApply.GetStoredCalibrationsFolder();
                }

                // The copy happens before the tracker calls, so a failed apply is not picked up
                // again by the next comparison; the values already match.
                _deviceSettings.ApplySettings(_deviceSettingsToApply);
            }

            bool hasSettingsChanged = newReflectionReduction.HasValue || newCalibrationStorage != null || newIlluminationMode.HasValue;

            // Apply settings changed exclusively on the SE Device thread.
            // And while tracking is disabled.
            if (hasSettingsChanged)
            {
                Logger.Instance.Trace($"Lumini settings update ReflectionReduction:{newReflectionReduction}, newCalibrationStorage:{newCalibrationStorage}, newIlluminationMode:{newIlluminationMode}");

                // Tracker calls run outside the settings lock, so threads calling UpdateSettings
                // never wait on RPC round-trips.
                return SEWrapper.DisableTrackingWhile(() =>
                {
                    if (newReflectionReduction.HasValue)
                    {
                       SEWrapper.SetReflexModeInternal(newReflectionReduction.Value);
                    }

                    if (newCalibrationStorage != null)
                    {
                        SEWrapper.LoadProfileInternal(newCalibrationStorage);
                    }

                    // Without tracker support the illumination change is dropped, although the
                    // applied copy already records the new mode.
                    if (newIlluminationMode.HasValue && _supportsSettingIlluminationMode)
                    {
                        SEWrapper.SetIlluminationMode(newIlluminationMode.Value);
                    }

                    return true;
                }, nameof(ApplyPendingSettingsChanges));
            }

            if (enableBlinkStream != null)
            {
                if (enableBlinkStream == true)
                {
                    _blinkStream = new SEDataStream(new[] {SEOutputDataId.SEBlink, SEOutputDataId.SEFrameNumber}, 5003, "SE Blink Detection");
                }
                else
                {
                    _blinkStream?.Dispose();
                    _blinkStream = null;
                }
            }

            return true;

        }

        private void GetDeviceFrameSettings(out bool useLeftEye, out bool useRightEye, out EyeGazeSmoothing smoothing)
        {
            lock (_deviceSettingsLock)
            {
                smoothing = _deviceSettings.Smoothing;
                // Example: SelectedEyeType Left gives useLeftEye true and useRightEye false.
                useLeftEye  = (_deviceSettings.SelectedEyeType == EyeGazeEyeType.Both || _deviceSettings.SelectedEyeType == EyeGazeEyeType.Left);
                useRightEye = (_deviceSettings.SelectedEyeType == EyeGazeEyeType.Both || _deviceSettings.SelectedEyeType == EyeGazeEyeType.Right);
            }
        }
        #endregion

        #region DataStream Data Processing

        private void OnDataPacketReceived(object sender, SeDataPacket packet)
        {
            bool useLeftEye, useRightEye;
            EyeGazeSmoothing activeSmoothing;
            GetDeviceFrameSettings(out useLeftEye, out useRightEye, out activeSmoothing);

            var frameReceivedTimestamp = DateTime.Now;

            // A disabled eye gets quality 0 and a default point, and both are still passed to
            // ApplySmoothing.
            double leftGazeQ = useLeftEye ? packet.GetValue<double>(SEOutputDataId.SELeftGazeDirectionQ) : 0;
            double rightGazeQ = useRightEye ? packet.GetValue<double>(SEOutputDataId.SERightGazeDirectionQ) : 0;

            // Get coordinates in pixel position
            var leftPoint = !useLeftEye ? default : packet.ExtractScreenPoint(SEOutputDataId.SELeftClosestWorldIntersection, WorldModel);
            var rightPoint = !useRightEye ? default : packet.ExtractScreenPoint(SEOutputDataId.SERightClosestWorldIntersection, WorldModel);

            // Smoothing
            var screenPoint = _smoothing.ApplySmoothing(leftPoint, rightPoint, leftGazeQ, rightGazeQ, activeSmoothing, DateTime.Now);

            // Eye positions are read for both eyes whatever the eye selection, because they feed
            // the projection and the distance.
            var cameraPosLeft = packet.GetValue<SEPoint3D>(SEOutputDataId.SEEstimatedLeftEyePosition);
            var cameraPosRight = packet.GetValue<SEPoint3D>(SEOutputDataId.SEEstimatedRightEyePosition);

            SETrackableArea.ProjectOntoNormalizedPlane(cameraPosLeft, cameraPosRight, out var eyeLeft, out var eyeRight, out var headAngle);

            // Example: z values 0.6 and 0.7 average to 0.65.
            var averageDistance = (cameraPosLeft.z + cameraPosRight.z) / 2.0;

            var distance = _customMonitorDistances.ToClampedNormalizedDistance(averageDistance);
            // A null distance keeps the previous quality, which the next advanced refresh then
            // uses.
            if (distance != null)
            {
                _lastDistanceQuality = DistanceQualityBounds.ToDistanceQuality(distance.Value);
            }

           
            // A frame still fires when smoothing yields no point; it is flagged invalid through
            // the HasValue argument and carries NaN coordinates.
            var combinedFrame = new AdvancedFrameEventArgs(frameReceivedTimestamp, _frameCancellationTokenSource.Token, screenPoint.HasValue, screenPoint ?? new Common.Point(double.NaN,double.NaN) )
            {
                // Frame related properties
                NormalizedLeftEye = eyeLeft,
                NormalizedRightEye = eyeRight,
                LeftEyeFound = useLeftEye && (packet.GetValue<SEEyelidState>(SEOutputDataId.SELeftEyelidState) == SEEyelidState.Open),
                RightEyeFound = useRightEye && (packet.GetValue<SEEyelidState>(SEOutputDataId.SERightEyelidState) == SEEyelidState.Open),
                NormalizedDistance = distance,
            };
           
            // Fired for every packet, before the throttle check. The same object is later extended
            // and reused for AdvancedFrame.
            FireFrameReceived(combinedFrame);


            // An OperationCanceledException from the advanced refresh is logged, not passed back
            // to the data stream.
            try
            {
                // Only refresh advanced values if time interval reached.
                if (DateTime.UtcNow >= _advancedFrameRefreshTimeStamp)
                {
                 
                    double distanceCenimeter = packet.GetValue<SEPoint3D>(SEOutputDataId.SEHeadPosition).z;
                    // Head z is multiplied by 100 and truncated, and a z of exactly 0 counts as no
                    // reading. Example: 0.653 gives 65.
                    int? rawDistance = distanceCenimeter == 0 ? null : (int)(distanceCenimeter * 100);
                    // Without a reading, quality reports Good instead of the last distance
                    // quality.
                    var trackingQuality = rawDistance != null ? _lastDistanceQuality : MonitorInfoQuality.Good;
                    combinedFrame.Distance = new AdvanceMonitorInfoValue(rawDistance, trackingQuality);
                    combinedFrame.LeftEyeVisibility = EyeVisiblityQualityBounds.ToEyeVisibilityInfo(leftGazeQ);
                    combinedFrame.RightEyeVisibility = EyeVisiblityQualityBounds.ToEyeVisibilityInfo(rightGazeQ);
                    // Head angle is truncated to whole degrees: 12.7 gives 12 with the label
                    // "12°".
                    combinedFrame.HeadAngle = new AdvanceMonitorInfoValue((int) headAngle, unit: $"{(int) headAngle}°");

                    AdvancedFrame?.Invoke(this, combinedFrame);
                    _lastFrameStorage.SetLastFrame(combinedFrame);
                    // The next refresh is scheduled from the end of this one, so it happens on the
                    // first packet at least 300 ms later, not on a fixed cadence.
                    _advancedFrameRefreshTimeStamp = DateTime.UtcNow.Add(_advancedFrameRefreshTime);
                }

            }
            catch (OperationCanceledException)
            {
                Logger.Instance.Info("Frame processing cancelled for " + GetType().Name);
            }
        }
        #endregion

        #region Private Variables

        private readonly SyreVan.EyeGaze.Monitor.CustomMonitorDistances _customMonitorDistances;
        private SESmoother _smoothing;
        private SEDataStream _dataStream;
        private SEDataStream _blinkStream;
        /// <summary>
        /// Guards both settings copies. Settings callers on other threads and the packet handler
        /// all take it.
        /// </summary>
        private readonly object _deviceSettingsLock = new object();
        /// <summary>
        /// _deviceSettings holds what has been sent to the tracker; _deviceSettingsToApply holds
        /// the staged target.
        /// </summary>
        private readonly DeviceSettings _deviceSettings = new DeviceSettings();
        private readonly DeviceSettings _deviceSettingsToApply = new DeviceSettings();
        private readonly LastFrameStorage _lastFrameStorage = new LastFrameStorage();

        /// <summary>
        /// Starts at the default DateTime, so the first packet refreshes advanced values at once.
        /// </summary>
        private DateTime _advancedFrameRefreshTimeStamp;
        private SyreVan.EyeGaze.Monitor.MonitorInfoQuality _lastDistanceQuality;
        private bool _supportsSettingIlluminationMode;
        #endregion

        #region EyeGazeDeviceBase Implementation

        /// <summary>
        /// Disposes only the streams; the RPC link and the process are left to Disconnect.
        /// </summary>
        protected override void EndConnection()
        {
            _dataStream?.Dispose();
            _dataStream = null;
            _blinkStream?.Dispose();
            _blinkStream = null;
        }

        protected override void Disconnect()
        {
            // The SmartEye process is shut down and later forced closed only when
            // CanDetectOtherGazeAwareApplications returns false.
            var otherGazeAwareAppsRunning = !GazeAwareApplication.CanDetectOtherGazeAwareApplications();

            Logger.Instance.Trace("Disconnecting from smart eye tracker, will close down smarteye server:" + otherGazeAwareAppsRunning);

            if (otherGazeAwareAppsRunning)
            {
                SEWrapper.ShutdownSmartEyeProcess();
            }

            // The RPC link is disconnected in every case, between the shutdown request and the
            // forced close.
            SEWrapper.DisconnectRpcService();

            if (otherGazeAwareAppsRunning)
            {
                // Still here - SE is still running, kill the process
                SEWrapper.EnsureSmartEyeProcessClosed();
            }
        }
        #endregion
    }
}
