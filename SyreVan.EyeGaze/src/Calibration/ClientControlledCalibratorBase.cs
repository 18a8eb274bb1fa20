/*
 * Serves as a base for eye gaze calibrators: it tracks a calibration status, runs calibration and
 * cancellation on background tasks, and reports outcomes through events.
 * ClientControlledCalibration waits briefly for a pending cancel, sets the status to Calibrating,
 * runs the subclass's ClientControlledCalibrationTaskInternal and raises
 * CalibrationResultReceived. CancelCalibration sets Canceling, reports Canceled at once and calls
 * CancelCalibrationInternal in the background. Subclasses block with WaitWhile and
 * WaitForKeyPress, which stop waiting as soon as the status leaves Calibrating. Each change of
 * status calls the StatusChanged hook while holding the status lock.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Calibration
{
    abstract public class ClientControlledCalibratorBase : IClientControlledCalibrator, ICalibratable
    {
        const int BaseFixationTime = 500; // ms
        const int FixationTimeMultiplier = 200; // ms

        object _statusLock = new object();

        volatile CalibrationStatus _status;

        public event EventHandler<TargetChangedEventArgs> TargetChanged;

        protected void FireTargetChanged(TargetChangedEventArgs args)
        {
            TargetChanged?.Invoke(this, args);
        }

        public event EventHandler<TargetStateChangedEventArgs> TargetStateChanged;

        protected void FireTargetStateChanged(TargetStateChangedEventArgs args)
        {
            TargetStateChanged?.Invoke(this, args);
        }

        public event EventHandler<CalibrationResult> CalibrationResultReceived;

        protected void FireCalibrationResultReceived(CalibrationResult result)
        {
            CalibrationResultReceived?.Invoke(this, result);
        }

        public int FixationTime { get; protected set; }

        public virtual TimeSpan GetTargetTransitionTime(EyeGazeCalibrationSpeed speedSetting)
        {
            // The transition time is 700 ms times (5 minus the speed value): speed value 0 gives
            // 3500 ms, speed value 4 gives 700 ms, and speed value 5 gives zero.
            var index = 5 - (int)speedSetting;
            return TimeSpan.FromMilliseconds(700 * index);
        }

        public void ClientControlledCalibration(IEyeGazeSettings settings, Func<bool> isAnimating,
                                                IEnumerable<CalibrationPointResult> points)
        {
            // The fixation time is 500 + 200 × (4 minus the speed value) ms: speed value 0 gives
            // 1300 ms and speed value 4 gives 500 ms.
            FixationTime = BaseFixationTime + (FixationTimeMultiplier * (4 - (int)settings.CalibrationSpeed));

            Task.Run(() =>
            {
                // Wait up to 3 seconds for the Cancel to finish
                var waitStart = DateTime.Now;
                // This polls every 100 ms for up to 3 s so that a cancel still in progress can
                // finish before a new run is attempted.
                while (Status == CalibrationStatus.Canceling && (DateTime.Now - waitStart).TotalMilliseconds < 3000)
                {
                    Thread.Sleep(100);
                }

                try
                {
                    var result = CalibrationResult.UnCalibrated;

                    // If the status is anything other than NotCalibrating after the wait, no
                    // calibration runs and UnCalibrated is reported.
                    if (Status == CalibrationStatus.NotCalibrating)
                    {
                        // Clearing the flag here keeps a key press from before this run from
                        // satisfying the first WaitForKeyPress.
                        _keyPressed = false;
                        Status = CalibrationStatus.Calibrating;
                        result = ClientControlledCalibrationTaskInternal(settings, isAnimating, points);
                    }
                    FireCalibrationResultReceived(result);
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("ClientControlledCalibration failed " + e);
                    // A result is reported on every path; an exception from the subclass is logged
                    // and reported as Failed.
                    FireCalibrationResultReceived(CalibrationResult.Failed);
                }
                Status = CalibrationStatus.NotCalibrating;
            });
        }

        protected abstract CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings,
                                                                                     Func<bool> isAnimating,
                                                                                     IEnumerable<CalibrationPointResult> points);

        public void Calibrate(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            // Unlike ClientControlledCalibration, this runs CalibrateInternal synchronously on the
            // caller's thread.
            Status = CalibrationStatus.Calibrating;
            CalibrateInternal(settings, recalibrationPoints);
            Status = CalibrationStatus.NotCalibrating;
        }

        public void CancelCalibration()
        {
            // Only a calibration in progress can be cancelled; in any other state the call does
            // nothing.
            if (Status != CalibrationStatus.Calibrating)
            {
                return;
            }

            Status = CalibrationStatus.Canceling;
            // Canceled is reported before the subclass's cancel work runs. Listeners may also
            // receive the running task's result when ClientControlledCalibrationTaskInternal
            // returns.
            FireCalibrationResultReceived(CalibrationResult.Canceled);

            Task.Run(() =>
            {
                try
                {
                    CancelCalibrationInternal();
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("Eye gaze failed to cancel calibration " + e);
                }
            });
        }

        virtual protected void CancelCalibrationInternal()
        {
        }

        protected CalibrationStatus Status
        {
            get { return _status; }

            private set
            {
                // Setting the same value again returns here, so StatusChanged is not called.
                if (_status == value) return;

                lock (_statusLock)
                {
                    _status = value;
                    // StatusChanged runs inside the lock, on whichever thread changed the status.
                    StatusChanged();
                }
            }
        }

        virtual public void KeyPressed()
        {
            _keyPressed = true;
        }

        protected bool _keyPressed;

        virtual protected void StatusChanged()
        {
        }

        virtual public void FinishCalibration()
        {
        }

        virtual public void CalibrateInternal(IEyeGazeSettings settings,
                                              IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
        }

        /// <summary>
        /// Waits while the condition holds, calibration is in progress, and the timeout has not expired.
        /// </summary>
        /// <param name="condition">Keeps waiting while this returns true</param>
        /// <param name="timeout">Timeout in milliseconds, 0 for none</param>
        protected void WaitWhile(Func<bool> condition, int timeout = 10000)
        {
            var timeStamp = DateTime.Now;
            Func<bool> isTimedOut = () => (DateTime.Now - timeStamp).TotalMilliseconds > timeout;
            // Waiting ends when the condition is null or false, when the status leaves Calibrating
            // (for example after CancelCalibration), or, if timeout is nonzero, once it has
            // elapsed.
            while (condition != null && condition() && Status == CalibrationStatus.Calibrating &&
                   (timeout == 0 || !isTimedOut()))
            {
                // Each sleep is 100 ms, or the timeout if that is shorter; for example, a 50 ms
                // timeout sleeps 50 ms.
                Thread.Sleep(timeout == 0 ? 100 : Math.Min(100, timeout));
            }
        }

        protected void WaitForKeyPress()
        {
            // This waits with no timeout until KeyPressed runs or calibration stops. The flag is
            // then cleared, so the next wait needs a new press.
            WaitWhile(() => !_keyPressed, 0);
            _keyPressed = false;
        }
    }
}
