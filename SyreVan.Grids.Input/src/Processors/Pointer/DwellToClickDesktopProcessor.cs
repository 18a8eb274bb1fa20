/*
 * Turns a gaze dwell on the desktop into a click. Move starts a dwell displayer at a valid point
 * and cancels it if the point drifts too far or enters a rest area. Otherwise it passes the point
 * to the displayer, and the completion callback fires the pending computer-control action on the
 * UI thread. A timer cancels the dwell after a run of invalid samples. The dwell duration follows
 * a temporary-setting watcher when one is found.
 */
using System;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Samples;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Processors.Pointer
{
  public class DwellToClickDesktopProcessor : DisposableBase, IScreenProcessor
  {
    private static readonly TimeSpan _dwellFixationTime = TimeSpan.FromMilliseconds(600);
    /// <summary>
    /// Squared distances, compared with MathEx.DistanceSqrd: 2500 and 10000 correspond to 50 and
    /// 100 units.
    /// </summary>
    private const double _dwellFixationDistanceSqrd = 2500d;
    private const double _dwellCancelDistanceSqrd = 10000d;

    /// <summary>
    /// Started on the first invalid point and stopped by any valid one, so a dwell is cancelled
    /// only after invalid samples run on for the whole timer duration.
    /// </summary>
    private readonly IDurationTimer                           _invalidPointCancellationTimer;
    private readonly ITargetProvider                          _targetProvider;
    private readonly ScreenAccessMethodBase                   _accessMethod;

    private Point    _dwellStartPoint;
    private DateTime _dwellStartTime;
    private DateTime _lastActivationTime;
    /// <summary>
    /// Set while an activation is in flight, which blocks new dwells and cancel checks in Move.
    /// </summary>
    private bool     _isDwellActivating;
    /// <summary>
    /// Starts as the access method's dwell time and is then replaced by the watcher's current value
    /// and its later changes.
    /// </summary>
    private TimeSpan _modifiedComputerControlDwellTime;

    private IDispatcher Dispatcher => ServiceContainer.GlobalInstance.GetService<IDispatcher>();

    private bool IsValid(Point point)
    {
      return !double.IsNaN(point.X) && !double.IsNaN(point.Y);
    }

    private TimeSpan _invalidDataCancellationTime = TimeSpan.FromMilliseconds(250);
    public DwellToClickDesktopProcessor(ITargetProvider targetProvider, ScreenAccessMethodBase accessMethod,
                                        TemporarySettings temporarySettings,
                                        TemporarySetting dwellTimeSetting)
    {
      _targetProvider = targetProvider;
      _accessMethod = accessMethod;
      _modifiedComputerControlDwellTime = accessMethod.ComputerControlDwellTime;
      // If several watchers match the setting, LastOrDefault picks the last one; when none
      // matches, the access method's value stays in use.
      var tempSettingWatcher = temporarySettings.OfType<TemporarySettingWatcher<TimeSpan>>()
                                     .LastOrDefault(ts => ts.Setting == dwellTimeSetting);
      if (tempSettingWatcher is not null)
      {
        _modifiedComputerControlDwellTime = tempSettingWatcher.CurrentValue;
        AddDisposableEventHandler<EventHandler<TimeSpan>>(h => tempSettingWatcher.OnCurrentValueChanged += h,
                                  h => tempSettingWatcher.OnCurrentValueChanged -= h, 
                                  OnDwellTimeChanged);
      }

      // The field initializer runs before this constructor body, so the timer is created with 250
      // ms.
      _invalidPointCancellationTimer = AddDisposable(ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(_invalidDataCancellationTime));
      AddDisposableEventHandler<EventHandler<TimerCompletedEventArgs>>(h => _invalidPointCancellationTimer.Completed += h, h => _invalidPointCancellationTimer.Completed -= h, (sender, args) =>
                                                                                                                                      {
                                                                                                                                        Cancel(); 
                                                                                                                                      });
    }

    private void OnDwellTimeChanged(object sender, TimeSpan newTimeSpan)
    {
      _modifiedComputerControlDwellTime = newTimeSpan;
    }

    public void Move(Point point, DateTime timestamp, bool allowActivation)
    {
      var dwellDisplayer = _targetProvider.DesktopDwellDisplayer;
      if (dwellDisplayer != null &&
          _targetProvider.HasPendingComputerControlAction(_accessMethod.DeviceType))
      {
        // The progress colour is reapplied on every accepted sample, so later changes to the
        // access method's pointer colour take effect.
        dwellDisplayer.ProgressColour = _accessMethod.ComputerControlPointerColour;

        if (!IsValid(point))
        {
          if (!_invalidPointCancellationTimer.Started)
            _invalidPointCancellationTimer.Start();
        }
        else
        {
          _invalidPointCancellationTimer.Stop();
          if (!dwellDisplayer.IsDwelling)
          {
            if (!_isDwellActivating && !_targetProvider.IsResting(_accessMethod.DeviceType, point))
            {
              // The elapsed time since the last activation must exceed
              // MinimumTimeBetweenSelections; an equal gap does not start a dwell.
              if (timestamp - _lastActivationTime > _accessMethod.MinimumTimeBetweenSelections)
              {
                // The start point and time anchor the cancel distance check on later samples.
                _dwellStartPoint = point;
                _dwellStartTime = timestamp;
                dwellDisplayer.Start(point, _modifiedComputerControlDwellTime, OnCompleteDwell);
              }
            }
          }
          else
          {
            if (!_isDwellActivating)
            {
              // For the first 600 ms the tighter threshold applies. Starting at (0,0), a point at
              // (40,40) has a squared distance of 3200, which cancels at 400 ms but only moves the
              // dwell at 800 ms.
              var distanceRequiredToCancel = timestamp - _dwellStartTime < _dwellFixationTime ? _dwellFixationDistanceSqrd : _dwellCancelDistanceSqrd;
              // if they're in their rest stop OR they moved far enough to cancel, cancel; otherwise just call move
              if (_targetProvider.IsResting(_accessMethod.DeviceType, point) || MathEx.DistanceSqrd(_dwellStartPoint, point) > distanceRequiredToCancel)
              {
                Cancel();
              }
              else
              {
                dwellDisplayer.Move(point);
              }
            }
          }
        }
      }
    }

    private void OnCompleteDwell(Point clickPoint)
    {
      _isDwellActivating = true;
      // Truncates the click point to integers and runs the activation on the UI thread; the dwell
      // stays in its activating state until the callback runs.
      Dispatcher.InvokeOnUIThread(() => _targetProvider.ActivateComputerControlAction(new Int32Point((int)clickPoint.X, (int)clickPoint.Y), _accessMethod.DeviceType,
                                                                                      () =>
                                                                                        {
                                                                                          // Records wall-clock time, which Move compares with
                                                                                          // sample timestamps for the minimum gap, then clears
                                                                                          // the displayer before re-enabling dwells.
                                                                                          _lastActivationTime = DateTime.Now;
                                                                                          Cancel();
                                                                                          _isDwellActivating = false;
                                                                                        }),
                                  true,
                                  InvokePriority.Render);
    }

    private void Cancel()
    {
      // Cancels only when the provider reports that the displayer has been created.
      if (_targetProvider.HasCreatedDesktopDwellDisplayer)
      {
        _targetProvider.DesktopDwellDisplayer.Cancel();
      }
    }

    /// <summary>
    /// Clicking here happens only through dwell, so button presses are ignored.
    /// </summary>
    public void Down(DateTime timestamp) { }
    public void Up(DateTime timestamp) { }

    public ITarget HighlightedTarget => null;
    public Highlighter Highlighter => null;
    public TargetCollection Targets
    {
      // Each read returns a new empty collection, and the setter discards its value.
      get => new ();
      set { }
    }
  }
}
