/*
 * Moves the desktop pointer to each valid screen point and, when clicks are enabled, fires a
 * pending computer-control action once a fixation detector reports the gaze has held still. Down
 * and Up go to an optional activation strategy, and the grid-facing members return null or an
 * empty collection.
 */
using System;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Samples;
using SyreVan.Grids.Input.Filtering;
using SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Processors.Pointer
{
  public class DesktopProcessor : DisposableBase, IScreenProcessor
  {
    private readonly ITargetProvider                          _targetProvider;
    private readonly ScreenAccessMethodBase                   _accessMethod;
    /// <summary>
    /// May be null, in which case Down and Up do nothing.
    /// </summary>
    private readonly IScreenActivationStrategy                _activationStrategy;
    /// <summary>
    /// Null unless withClicks was true; while null, Move only moves the mouse and never activates.
    /// </summary>
    private readonly FixationDetector                         _fixationDetector;

    /// <summary>
    /// Earliest sample timestamp at which another dwell activation may begin; it is set in the
    /// activation callback.
    /// </summary>
    private DateTime _minNextActivationTime;
    /// <summary>
    /// True from the moment an activation is dispatched until its callback runs, so no second
    /// activation is queued meanwhile.
    /// </summary>
    private bool     _isDwellActivating;

    private IDispatcher Dispatcher => ServiceContainer.GlobalInstance.GetService<IDispatcher>();

    private bool IsValid(Point point)
    {
      return !double.IsNaN(point.X) && !double.IsNaN(point.Y);
    }

    // If it doesn't support TogglePress, pass in null for the activationStrategy
    public DesktopProcessor(ITargetProvider targetProvider, ScreenAccessMethodBase accessMethod,
                            IScreenActivationStrategy activationStrategy, bool withClicks,
                            TemporarySettings temporarySettings,
                            TemporarySetting dwellTimeSetting)
    {
      _targetProvider = targetProvider;
      _accessMethod = accessMethod;
      _activationStrategy = activationStrategy;
      if (withClicks)
      {
        _fixationDetector = new FixationDetector(fixationTime: accessMethod.ComputerControlMouseClickDwellTime);
        // Disposed with the processor; it receives the access method's click dwell time and a
        // setter that writes new values into the detector's FixationTime.
        AddDisposable(new TemporarySettingWatcher<TimeSpan>(temporarySettings, dwellTimeSetting,
                                                            TemporarySettings.ClampTimeSpan,
                                                            () => _accessMethod.ComputerControlMouseClickDwellTime,
                                                            d => _fixationDetector.FixationTime = d));
      }
    }

    public void Move(Point point, DateTime timestamp, bool allowActivation)
    {
      var desktopTarget = _targetProvider.DesktopTarget;

      if (IsValid(point) && desktopTarget != null)
      {
        Dispatcher.InvokeOnUIThread(() => desktopTarget.MoveMouse(point, _accessMethod.DeviceType), true, InvokePriority.Render);

        if (_fixationDetector != null &&
            !_isDwellActivating &&
            _targetProvider.HasPendingComputerControlAction(_accessMethod.DeviceType) &&
            timestamp > _minNextActivationTime)
        {
          // The single & evaluates HasFixation even when allowActivation is false; if either side
          // is false, the sample goes to Update instead.
          if (_fixationDetector.HasFixation(point) & allowActivation)
          {
            _isDwellActivating = true;
            _fixationDetector.ResetFixationTimer();
            // The casts truncate the coordinates, so (12.9, 7.4) becomes (12, 7).
            Dispatcher.InvokeOnUIThread(() => _targetProvider.ActivateComputerControlAction(new Int32Point((int)point.X, (int)point.Y), _accessMethod.DeviceType, () =>
              {
                _isDwellActivating = false;
                // With a 500 ms fixation time and a triggering sample at T, the next activation
                // needs a sample later than T + 1000 ms.
                _minNextActivationTime = timestamp + TimeSpan.FromTicks(2 * _fixationDetector.FixationTime.Ticks);
              }), true, InvokePriority.Render);
          }
          else
          {
            _fixationDetector.Update(point, timestamp);
          }
        }
      }
    }

    public void Down(DateTime timestamp)
    {
      _activationStrategy?.OnDown(timestamp);
    }

    public void Up(DateTime timestamp)
    {
      _activationStrategy?.OnUp(timestamp);
    }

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
