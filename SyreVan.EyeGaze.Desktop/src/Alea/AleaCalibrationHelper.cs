/*
 * Runs an Alea eye-tracker calibration and turns its per-point scores into on-screen results.
 * AleaCalibrator backs up the current calibration profile and starts either the SDK's own
 * calibration or a client-drawn one. It then loops over batches from AleaCalibrationEvents until a
 * final CalibrationResult arrives. In the client-drawn mode, the most recent server status in each
 * batch is fed to AleaCalibrationPointTracker, which raises target-changed and target-state
 * callbacks and reports moving, hot and accept flags back to the server. When the run ends, the
 * outcome decides whether the backup is restored or the device saves the calibration, and the
 * scores are matched to the pattern's target positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alea.Api;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.Alea;

public class AleaCalibrationPointResult : CalibrationPointResult
{
    public AleaCalibrationPointResult(Point position, double score)
        : base(position, score, false)
    {
        // Alea results hide their scores and can never be offered for improvement.
        ShowScores = false;
        CanImprove = false;
    }
}

internal class AleaCalibrationPointTracker
{
    static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(3);
    /// <summary>
    /// 80% of the configured fixation time; for example, 1000 ms gives 800 ms, after which a held
    /// fixation marks the target as hot.
    /// </summary>
    readonly TimeSpan _80PercentFixationTime;
    readonly Action<TargetStateChangedEventArgs> _statusChangedCallback;
    readonly Action<TargetChangedEventArgs> _targetChangedCallback;
    readonly Func<bool> _isAnimating;
    Point _currentPosition;
    DateTime? _currentPointTimestamp;
    DateTime? _fixationTimestamp;

    /// <summary>
    /// Point indices seen so far in this run, in order; the last one is the current target.
    /// </summary>
    readonly List<int> _points = [];
    bool _isMoving;
    bool _isFixated;
    bool _isHot;
    bool _isWarning;
    bool _acceptPoint;

    public AleaCalibrationPointTracker(TimeSpan fixationTime,
        Action<TargetStateChangedEventArgs> targetStatusChangedCallback,
        Action<TargetChangedEventArgs> targetChangedCallback, Func<bool> isAnimating)
    {
        _80PercentFixationTime = TimeSpan.FromTicks((long)(fixationTime.Ticks * 0.8));
        _statusChangedCallback = targetStatusChangedCallback;
        _targetChangedCallback = targetChangedCallback;
        _isAnimating = isAnimating;
    }

    public void Update(ServerCalibrationStatus status, bool acceptPoint)
    {
        static void UpdateField(ref bool changed, ref bool field, bool value)
        {
            if (field != value)
            {
                field = value;
                changed = true;
            }
        }

        var changed = false;
        var clientChanged = false;
        var stateChanged = false;

        var isAnimating = _isAnimating();
        var now = DateTime.UtcNow;
        // Because && binds tighter than ||, a status is a new target when the list is empty, or
        // when its index is not the last one and has not appeared before, so going back to an
        // earlier index is not a new target.
        if (!_points.Any() || status.currentPoint != _points.Last() && !_points.Contains(status.currentPoint))
        {
            clientChanged = true;
            _points.Add(status.currentPoint);
            // Clears both timers so that the age and fixation clocks of the new target start from
            // zero.
            _currentPointTimestamp = _fixationTimestamp = null;
            _currentPosition = new Point(status.posX, status.posY);
        }

        // Target age starts only once the animation has finished; if animation stops at t=0 and
        // the server sets acceptWarning, the warning turns on after 3.1 s, because the check is a
        // strict greater-than against 3 s.
        if (!_currentPointTimestamp.HasValue && !isAnimating)
        {
            _currentPointTimestamp = now;
        }

        // Fixation is ignored while the target is moving or while a manual accept is being sent.
        var isFixated = status.fixation && !isAnimating && !acceptPoint;
        // Keeps the time the current fixation began and resets it whenever the fixation breaks, so
        // only unbroken fixation can make the target hot.
        _fixationTimestamp = isFixated ? _fixationTimestamp ?? now : null;
        var isHot = (_fixationTimestamp.HasValue ? now - _fixationTimestamp.Value : TimeSpan.Zero) >
                    _80PercentFixationTime;
        var currentTargetAge = _currentPointTimestamp.HasValue ? now - _currentPointTimestamp.Value : TimeSpan.Zero;
        var isWarning = status.acceptWarning && currentTargetAge > WarningTime;

        // Flags that go to the server are tracked apart from flags that go to the UI, so each side
        // is told only about changes it cares about.
        UpdateField(ref changed, ref _isHot, isHot);
        UpdateField(ref changed, ref _isMoving, isAnimating);
        UpdateField(ref changed, ref _acceptPoint, acceptPoint);
        UpdateField(ref stateChanged, ref _isFixated, isFixated);
        UpdateField(ref stateChanged, ref _isWarning, isWarning);

        if (clientChanged)
        {
            Logger.Instance.Trace($"{nameof(AleaCalibrator)}.TargetChanged(index:{_points.Last()}, position:{_currentPosition})");
            _targetChangedCallback(new TargetChangedEventArgs(_points.Last(), _currentPosition));
        }

        if (stateChanged)
        {
            Logger.Instance.Trace($"{nameof(AleaCalibrator)}.TargetStateChanged(fixated:{_isFixated}, warning:{_isWarning})");
            _statusChangedCallback(new TargetStateChangedEventArgs(_isFixated, _isWarning));
        }

        if (changed)
        {
            // The server is updated only when moving, hot or accept changed, not on every poll.
            AleaWrapper.SendCalibrationInfo(_isMoving, _isHot, _acceptPoint);
        }
    }
}

public class AleaCalibrator : ClientControlledCalibratorBase, IHasDetailedCalibrationResults, ICanImproveCurrentCalibration
{
    /// <summary>
    /// Static, so the most recent results are shared by all calibrator instances and stay in place
    /// when a later run produces no usable scores.
    /// </summary>
    static List<PointData> _currentCalibrationData;
    struct PointData(Point pos, int score)
    {
        internal Point Position = pos;
        internal int Score = score;
    }

    /// <summary>
    /// A null VersionInfo makes the comparison false, so detailed results are reported as
    /// unsupported.
    /// </summary>
    bool IHasDetailedCalibrationResults.DetailedCalibrationResultsSupported => AleaWrapper.VersionInfo?.Major > 3;

    const string _backupCalibratonProfileName = "Grid3_backup_calibration";
    readonly AleaDevice _device;
    private Action _cancelCallback;

    public AleaCalibrator(AleaDevice device)
    {
        _device = device;
    }

    public override void CalibrateInternal(IEyeGazeSettings settings,
        IEnumerable<CalibrationPointResult> recalibrationPoints)
    {
        // The current calibration is saved as a backup first so that a Restarted or Error outcome
        // can reload it.
        AleaWrapper.SaveCalibration(_backupCalibratonProfileName);

        // The event object is created before calibration starts, so its handlers are attached in
        // time for the first callbacks.
        using var calibrationEvents = new AleaCalibrationEvents();
        AleaWrapper.Calibrate(settings, recalibrationPoints != null);
        var result = RunCalibrationProcess(settings, calibrationEvents);
        FireCalibrationResultReceived(result);
    }

    protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings,
        Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points)
    {
        AleaWrapper.SaveCalibration(_backupCalibratonProfileName);

        // Status events are requested here because the tracker needs them; CalibrateInternal does
        // not request them, so it never receives a status and never reaches the null-forgiven
        // tracker call.
        using var calibrationEvents = new AleaCalibrationEvents(true);
        var statusHandler = new AleaCalibrationPointTracker(
            TimeSpan.FromMilliseconds(FixationTime),
            FireTargetStateChanged,
            FireTargetChanged,
            isAnimating);

        AleaWrapper.CustomCalibrate(settings, points != null);
        return RunCalibrationProcess(settings, calibrationEvents, statusHandler);
    }

    CalibrationResult RunCalibrationProcess(IEyeGazeSettings settings, AleaCalibrationEvents calibrationEvents,
        AleaCalibrationPointTracker? statusHandler = null)
    {
        List<int>? scores = null;
        CalibrationResult? calibrationResult = null;

        // _cancelCallback lets CancelCalibrationInternal wake the blocking wait, and it is cleared
        // on exit so that a later cancel cannot touch disposed events.
        using var disposable = new ComponentModel.DisposeAction(() => _cancelCallback = null);
        _cancelCallback = calibrationEvents.Cancel;
        
        ServerCalibrationStatus? lastStatus = null;
        while (calibrationResult == null)
        {
            // Within one batch only the latest status is kept, the latest score list replaces
            // earlier ones, and any CalibrationResult ends the loop after the batch is processed.
            lastStatus = null;
            foreach (var evt in calibrationEvents.TryGetEvents())
            {
                switch (evt)
                {
                    case ServerCalibrationStatus status:
                        lastStatus = status;
                        break;
                    case List<int> s:
                        scores = s;
                        break;
                    case CalibrationResult result:
                        calibrationResult = result;
                        break;
                }
            }

            // try to advance the calibration point as quickly as possible BEFORE updating the timers for the point     
            if (calibrationResult == null && lastStatus != null && Status == CalibrationStatus.InProgress)
            {
                // A key press counts as an accept only when targets are not accepted
                // automatically, and it is consumed by this one update.
                var acceptPoint = !settings.AutoAcceptTargets && _keyPressed;
                statusHandler!.Update(lastStatus.Value, acceptPoint);
                _keyPressed = false;
            }
        }

        Logger.Instance.Trace($"Alea calibration completed with \"{calibrationResult}\" result");

        // Restarted stops the SDK calibration and reloads the backup; Error only reloads it; the
        // success-like outcomes have the device save the new calibration; Canceled leaves the
        // state unchanged.
        switch (calibrationResult)
        {
            case CalibrationResult.Restarted:
                AleaWrapper.StopCalibration();
                AleaWrapper.LoadCalibration(_backupCalibratonProfileName);
                break;
            case CalibrationResult.Error:
                AleaWrapper.LoadCalibration(_backupCalibratonProfileName);
                break;
            case CalibrationResult.Success:
            case CalibrationResult.RecalibrateRequested:
            case CalibrationResult.RecalibrateAutomatically:
            case CalibrationResult.AcceptRequested:
                _device.SaveCalibration();
                break;
            case CalibrationResult.Canceled:
                break;
            default:
                break;
        }

        // Runs for every outcome; if no score list arrived, it logs an error and the previous
        // results stay.
        SetNewCalibrationResults(settings.CalibrationPattern, scores);
        return calibrationResult.Value;
    }

    protected override void CancelCalibrationInternal()
    {
        _cancelCallback?.Invoke();
    }

    void SetNewCalibrationResults(EyeGazeCalibrationPattern pattern, List<int> scores)
    {
        if (scores == null)
        {
            Logger.Instance.Error("Failed to acquire alea calibration scores");
            return;
        }

        var bounds = _device.PrimaryMonitorBounds;
        // Pattern positions are multiplied by the primary monitor size, so (0.5, 0.5) on a
        // 1920×1080 monitor becomes (960, 540).
        var targets = pattern.ToPointPositions()
            .Select(p => new Point(p.X * bounds.Width, p.Y * bounds.Height)).ToList();
        // Scores are paired with targets by index, so a count mismatch leaves the previous results
        // in place instead of pairing them wrongly.
        if (targets.Count != scores.Count)
        {
            Logger.Instance.Error("Failed to match alea calibration scores to target positions");
            return;
        }

        _currentCalibrationData = Enumerable.Range(0, scores.Count).Select(i => new PointData(targets[i], scores[i])).ToList();
    }

    public IEnumerable<CalibrationPointResult> GetCalibrationPointResults()
    {
        if (_currentCalibrationData == null)
        {
            return Enumerable.Empty<CalibrationPointResult>();
        }

        // Maps each raw score with (score − 1) × 0.3 rounded to one decimal, so 1 gives 0.0, 4
        // gives 0.9 and 5 gives 1.2.
        return _currentCalibrationData.Select(r =>
            new AleaCalibrationPointResult(r.Position, Math.Round((r.Score-1) * 0.3, 1)));
    }

    IEnumerable<CalibrationPointResult> ICanImproveCurrentCalibration.GetPointsToImprove()
    {
        var points = GetCalibrationPointResults().ToList();
        Logger.Instance.Trace("Alea-GetPointsToImprove = {0}", string.Join(", ", points.Select(r => $"{r.Score}: IsBad:{r.IsBad}")));
        // Returns only the points that the base result class classes as bad.
        return points.Where(p => p.IsBad);
    }
}
