/*
 * Drives hold-to-advance scanning: while a switch is held, a pause timer runs first, then an
 * advance timer steps the processor's highlight forward. Releasing the switch pauses the advance
 * timer, so the next hold resumes from the same progress. When accept-on-timeout is on, release
 * also starts an accept countdown, which the next press cancels. The processor's scan direction,
 * the scan-speed setting and timer progress all feed the advance timer and its progress display.
 * Scanning ends and raises Cancelled when the processor cannot advance, the countdown completes,
 * or an activated target leaves nothing to scan.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings.Behaviour;
using SyreVan.Grids.Storage.PlugIns.Access;
using TimerCompletedEventArgs = SyreVan.Grids.Input.Timers.TimerCompletedEventArgs;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.SelectionStrategies
{
  public class HoldToAdvanceSelectionStrategy : SwitchSelectionStrategy
  {
    private readonly IScanningAccessSettings _settings;
    private readonly IScanningInputProcessor _processor;
    private readonly ITimer _pauseBeforeScanTimer;
    private readonly IAdvanceTimer _advanceTimer;
    private readonly ProgressDisplayer _advanceProgressDisplayer;
    private readonly bool _acceptOnTimeoutEnabled;
    private readonly AcceptOnTimeoutHelper _acceptOnTimeoutHelper;
    private IDisposable _scanSpeedSettingWatcher;

    public HoldToAdvanceSelectionStrategy(IScanningInputProcessor processor, ITimer pauseBeforeScanTimer, IAdvanceTimer advanceTimer, IScanningAccessSettings settings, TemporarySettings temporarySettings, ProgressDisplayer advanceProgressDisplayer, bool acceptOnTimeoutEnabled, ITimer acceptTimer, ProgressDisplayer acceptProgressDisplayer)
    {
      _processor = processor;
      _processor.ScanDirectionChanged += OnScanDirectionChanged;
      _pauseBeforeScanTimer = pauseBeforeScanTimer;
      _pauseBeforeScanTimer.Completed += OnPauseBeforeScanTimerCompleted;
      _advanceTimer = advanceTimer;
      _advanceTimer.ProgressChanged += OnAdvanceTimerProgressChanged;
      _advanceTimer.Completed += OnAdvanceTimerCompleted;

      _settings = settings;
      // Takes a getter for the stored forward scan speed and a setter for the advance timer's
      // ForwardDuration. It is registered for disposal with the strategy.
      _scanSpeedSettingWatcher = AddDisposable(new TemporarySettingWatcher<TimeSpan>(temporarySettings, TemporarySetting.ScanSpeed, TemporarySettings.ClampTimeSpan, () => _settings.ForwardScanSpeed, d => _advanceTimer.ForwardDuration = d));

      _advanceProgressDisplayer = advanceProgressDisplayer;
      _acceptOnTimeoutEnabled = acceptOnTimeoutEnabled;
      _acceptOnTimeoutHelper = AddDisposable(new AcceptOnTimeoutHelper(processor, acceptTimer, acceptProgressDisplayer));
      _acceptOnTimeoutHelper.Completed += OnSelectOnTimeoutHelperCompleted;
    }

    void OnPauseBeforeScanTimerCompleted(object sender, TimerCompletedEventArgs e)
    {
      // A timer paused by an earlier release resumes with its partial progress kept; otherwise it
      // starts afresh.
      if (_advanceTimer.Started && _advanceTimer.Paused)
        _advanceTimer.Resume();
      else
        _advanceTimer.Start();
      ShowAdvanceProgress(_advanceTimer.Progress);
    }

    private void OnScanDirectionChanged(object sender, ValueEventArgs<ScanDirection> e)
    {
      _advanceTimer.ScanDirection = e.Value;
    }

    void OnAdvanceTimerProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      ShowAdvanceProgress(e.Progress);
    }

    void OnAdvanceTimerCompleted(object sender, TimerCompletedEventArgs e)
    {
      _processor.RemoveAdvanceProgress();
      // Setting CancelAutoReset stops the advance timer repeating once the processor fails to
      // advance or has nowhere further to go.
      if (!_processor.Advance() || !_processor.IsAdvanceAvailable)
      {
        e.CancelAutoReset = true;
        StopScan();
      }
    }

    void OnSelectOnTimeoutHelperCompleted(object sender, EventArgs e)
    {
      StopScan();
    }

    public override void OnDown()
    {
      if (_acceptOnTimeoutEnabled)
        _acceptOnTimeoutHelper.Cancel();
      if (!_processor.IsAdvanceAvailable)
        return;
      // When no accept is possible, the first step happens at once on press rather than after the
      // pause timer.
      if (!_processor.IsAcceptAvailable)
        _processor.Advance();
      ShowAdvanceProgress(_advanceTimer.Progress);
      _pauseBeforeScanTimer.Start();
    }

    public override void OnUp()
    {
      _pauseBeforeScanTimer.Stop();
      // Pausing rather than stopping lets the next press resume the advance where it left off,
      // through the pause-timer completion handler.
      _advanceTimer.Pause();
      if (_acceptOnTimeoutEnabled)
        _acceptOnTimeoutHelper.StartCountdown();
    }

    public override void OnBeforeOtherAction(SwitchAction action)
    {
      _pauseBeforeScanTimer.Stop();
      _advanceTimer.Stop();
      _processor.RemoveAdvanceProgress();
      if (_acceptOnTimeoutEnabled)
        _acceptOnTimeoutHelper.Cancel();
    }

    public override void OnAfterOtherAction(SwitchAction action)
    {
      switch (action)
      {
        case SwitchAction.StopScanning:
          // Passing false stops the scan without raising Cancelled.
          StopScan(false);
          break;

        case SwitchAction.AdvanceIndynamo:
        case SwitchAction.SpeechAutoActivateControls:
          if (_acceptOnTimeoutEnabled)
            _acceptOnTimeoutHelper.StartCountdown();
          break;
      }
    }

    public override void OnTargetActivated(bool hasChildren, bool isScanning)
    {
      // Scanning carries on into a target's children, or restarts when StartNextScanAutomatically
      // is on and no scan is running. Otherwise the scan stops and Cancelled is raised.
      if (hasChildren || (_settings.StartNextScanAutomatically && !isScanning))
      {
        if (_processor.IsAdvanceAvailable && !_processor.IsAcceptAvailable)
          _processor.Advance();
        ShowAdvanceProgress(_advanceTimer.Progress);
      }
      else
      {
        StopScan();
      }
    }

    protected override void StopScan(bool cancelled = true)
    {
      // Timers stop before the base raises Cancelled, so handlers of Cancelled find no timer still
      // running.
      _pauseBeforeScanTimer.Stop();
      _advanceTimer.Stop();
      _processor.RemoveAdvanceProgress();
      base.StopScan(cancelled);
    }

    void ShowAdvanceProgress(double progress)
    {
      _processor.ShowAdvanceProgress(_advanceProgressDisplayer, progress, _advanceTimer.ScanDirection);
    }

    protected override void OnDispose()
    {
      _processor.ScanDirectionChanged -= OnScanDirectionChanged;
      _pauseBeforeScanTimer.Completed -= OnPauseBeforeScanTimerCompleted;
      _advanceTimer.ProgressChanged -= OnAdvanceTimerProgressChanged;
      _advanceTimer.Completed -= OnAdvanceTimerCompleted;
      _acceptOnTimeoutHelper.Completed -= OnSelectOnTimeoutHelperCompleted;
      base.OnDispose();
    }
  }
}
