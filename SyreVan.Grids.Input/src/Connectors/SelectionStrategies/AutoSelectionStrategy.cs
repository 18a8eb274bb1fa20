/*
 * Drives automatic scanning. On a switch release, the pause timer runs first. It then starts the
 * advance timer, which moves the processor's highlight each time it completes and shows its
 * progress between moves. A press stops the scan and either advances at once or marks the item to
 * be accepted on release. Raw switch presses pause the advance timer until every raw switch is up
 * again. The advance timer's scan direction and forward duration follow the processor's direction
 * events and the scan-speed temporary setting.
 */
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Processors.GroupScanning;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Storage.PlugIns.Access;
using System.Collections.Generic;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Input.Connectors.SelectionStrategies
{
    public class AutoSelectionStrategy : SwitchSelectionStrategy
    {
        private readonly IScanningAccessSettings _settings;
        private readonly IScanningInputProcessor _processor;
        private readonly ITimer _pauseBeforeScanTimer;
        private readonly IAdvanceTimer _advanceTimer;
        private readonly ProgressDisplayer _advanceProgressDisplayer;
        private readonly ISwitches? _rawSwitches;
        /// <summary>
        /// Last known state of each raw switch, keyed by button index; it decides when the advance
        /// timer may resume.
        /// </summary>
        private readonly Dictionary<int, bool> _rawSwitchesPressed;

        public AutoSelectionStrategy(IScanningInputProcessor processor, ITimer pauseBeforeScanTimer, IAdvanceTimer advanceTimer, IScanningAccessSettings settings, TemporarySettings temporarySettings, ProgressDisplayer advanceProgressDisplayer, ISwitches? rawSwitches)
        {
            _processor = processor;
            _processor.ScanDirectionChanged += OnScanDirectionChanged;

            _pauseBeforeScanTimer = pauseBeforeScanTimer;
            _pauseBeforeScanTimer.Completed += OnPauseBeforeScanTimerCompleted;

            _advanceTimer = advanceTimer;
            _advanceTimer.ProgressChanged += OnAdvanceTimerProgressChanged;
            _advanceTimer.Completed += OnAdvanceTimerCompleted;

            _settings = settings;
            // The watcher gets the clamp function, the stored forward scan speed and a setter for
            // the advance timer's ForwardDuration. AddDisposable registers it with this strategy.
            _scanSpeedSettingWatcher = AddDisposable(new TemporarySettingWatcher<TimeSpan>(temporarySettings, TemporarySetting.ScanSpeed, TemporarySettings.ClampTimeSpan, () => _settings.ForwardScanSpeed, d => _advanceTimer.ForwardDuration = d));

            _advanceProgressDisplayer = advanceProgressDisplayer;

            _rawSwitches = rawSwitches;

            _rawSwitchesPressed = new Dictionary<int, bool>();

            // Without raw switches there is no pause-while-held behaviour.
            if (_rawSwitches != null)
            {
                _rawSwitches.Down += OnDownPreview;
                _rawSwitches.Up += OnUpPreview;
            }
        }

        private void OnScanDirectionChanged(object? sender, ValueEventArgs<ScanDirection> e)
        {
            _advanceTimer.ScanDirection = e.Value;
        }

        private void OnPauseBeforeScanTimerCompleted(object? sender, TimerCompletedEventArgs e)
        {
            _advanceTimer.Start();
        }

        private void OnAdvanceTimerProgressChanged(object? sender, ProgressChangedEventArgs e)
        {
            _processor.ShowAdvanceProgress(_advanceProgressDisplayer, e.Progress, _advanceTimer.ScanDirection);
        }

        private void OnAdvanceTimerCompleted(object? sender, TimerCompletedEventArgs e)
        {
            _processor.RemoveAdvanceProgress();
            _processor.Advance();

            // CancelAutoReset asks the timer not to repeat, so automatic scanning stops once an
            // advance leaves nothing to accept.
            if (!_processor.IsAcceptAvailable)
            {
                e.CancelAutoReset = true;
            }
        }

        private void TryStartScan()
        {
            if (!_processor.IsAdvanceAvailable)
            {
                return;
            }

            // With nothing highlighted, one advance is made first so the scan starts on an item.
            if (!_processor.IsAcceptAvailable)
            {
                _processor.Advance();
            }

            _processor.ShowAdvanceProgress(_advanceProgressDisplayer, _advanceTimer.Progress, _advanceTimer.ScanDirection);
            // Only the pause timer starts here; the advance timer starts when the pause completes.
            _pauseBeforeScanTimer.Start();
        }

        protected override void StopScan(bool cancelled = true)
        {
            // Both timers are stopped, so a pending pause cannot start advancing after the stop.
            _pauseBeforeScanTimer.Stop();
            _advanceTimer.Stop();
            _processor.RemoveAdvanceProgress();

            base.StopScan(cancelled);
        }
        
        // Pause the scan if any raw switch is down

        private readonly TemporarySettingWatcher<TimeSpan> _scanSpeedSettingWatcher;

        private void OnDownPreview(object? sender, InputDeviceButtonEventArgs e)
        {
            _rawSwitchesPressed[e.ButtonIndex] = true;
            _advanceTimer.Pause();
        }

        private void OnUpPreview(object? sender, InputDeviceButtonEventArgs e)
        {
            // A release without a recorded press is just stored as false.
            _rawSwitchesPressed[e.ButtonIndex] = false;

            // Example: buttons 0 and 1 go down, then 0 goes up; 1 is still true, so the timer
            // stays paused until 1 is released.
            if (!_rawSwitchesPressed.ContainsValue(true))
            {
                _advanceTimer.Resume();
            }
        }

        // These are called for the processor's actual raw input and the switch actions.  

        private bool _acceptOnNextUp;

        public override void OnDown()
        {
            // If nothing can be accepted yet, the press only moves the highlight. Otherwise
            // acceptance waits for the release.
            if (!_processor.IsAcceptAvailable)
            {
                _processor.Advance();
            }
            else
            {
                _acceptOnNextUp = true;
            }

            StopScan(true);
        }

        public override void OnUp()
        {
            if (_acceptOnNextUp)
            {
                _acceptOnNextUp = false;
                _processor.Accept();
            }

            // Non-group processors always restart the scan. Group processors restart it only while
            // a group is available.
            if (_processor is not IGroupScanningProcessor g || g.IsGroupAvailable)
            {
                TryStartScan();
            }
        }

        public override void OnBeforeOtherAction(SwitchAction action)
        {
            StopScan(true);
        }

        public override void OnAfterOtherAction(SwitchAction action)
        {
            // OnBeforeOtherAction has already stopped the scan. Previous restarts it, BackUpLevel
            // restarts it only if something can be accepted, and any other action leaves it
            // stopped.
            switch (action)
            {
                case SwitchAction.Previous:
                    {
                        TryStartScan();
                        break;
                    }

                case SwitchAction.BackUpLevel:
                    {
                        if (_processor.IsAcceptAvailable)
                        {
                            TryStartScan();
                        }
                        break;
                    }
            }
        }

        public override void OnTargetActivated(bool hasChildren, bool isScanning)
        {
            // Only a target without children restarts scanning, and only when the setting asks for
            // it.
            if (!hasChildren && _settings.StartNextScanAutomatically)
            {
                TryStartScan();
            }
        }

        protected override void OnDispose()
        {
            _processor.ScanDirectionChanged -= OnScanDirectionChanged;

            _pauseBeforeScanTimer.Completed -= OnPauseBeforeScanTimerCompleted;

            _advanceTimer.ProgressChanged -= OnAdvanceTimerProgressChanged;
            _advanceTimer.Completed -= OnAdvanceTimerCompleted;

            if (_rawSwitches != null)
            {
                _rawSwitches.Down -= OnDownPreview;
                _rawSwitches.Up -= OnUpPreview;
            }

            base.OnDispose();
        }


    }
}
