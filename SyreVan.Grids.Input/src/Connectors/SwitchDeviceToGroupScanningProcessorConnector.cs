/*
 * Turns switch presses and releases into actions on a group scanning processor. A selection
 * strategy handles the accept-scan switch and is told before and after every other action. Each
 * event is looked up in the switch action dictionary, then passed through the swap-scan helper
 * when there is one. For other actions, the press calls OnBeforeOtherAction. The release makes the
 * processor call and then OnAfterOtherAction. The swap helper is reset after a target without
 * children is activated, on Cancel, and when the strategy reports a cancellation.
 */
using SyreVan.Grids.Input.Connectors.SelectionStrategies;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors.GroupScanning;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;

namespace SyreVan.Grids.Input.Connectors
{
    // Connects switches to groups and scanning.

    public class SwitchDeviceToGroupScanningProcessorConnector : IConnector, IDisposable
    {
        private readonly ISwitches _switches;
        private readonly IGroupScanningProcessor _processor;
        private readonly SwitchActionDictionary _switchActions;
        private readonly SwitchSelectionStrategy _selectionStrategy;
        private readonly SwapScanHelper? _swapScanHelper;

        public SwitchDeviceToGroupScanningProcessorConnector(ISwitches switches, IGroupScanningProcessor processor,
            SwitchActionDictionary switchActions, SwitchSelectionStrategy selectionStrategy, SwapScanHelper? swapScanHelper)
        {
            _switches = switches;
            _processor = processor;
            _switchActions = switchActions;
            _processor.TargetActivated += OnTargetActivated;

            _selectionStrategy = selectionStrategy;
            _selectionStrategy.Cancelled += OnSelectionStrategyCancelled;

            _swapScanHelper = swapScanHelper;

            _switches.Down += OnDown;
            _switches.Up += OnUp;
        }

        private void OnTargetActivated(object? sender, ActivatedTargetEventArgs e)
        {
            _selectionStrategy.OnTargetActivated(e.TargetHasChildren, _processor.IsScanning);

            if (!e.TargetHasChildren)
            {
                _swapScanHelper?.Reset();
            }
        }

        private void OnDown(object? sender, InputDeviceButtonEventArgs e)
        {
            // Events already cancelled elsewhere are ignored, on both press and release.
            if (e.Cancel)
            {
                return;
            }

            var action = GetSwitchAction(e);

            // Only AcceptScan is handled in full on press. Other actions are just announced here,
            // and their processor call happens in OnUp.
            if (action == SwitchAction.AcceptScan)
            {
                _selectionStrategy.OnDown();
            }
            else if (action != SwitchAction.None)
            {
                _selectionStrategy.OnBeforeOtherAction(action);
            }

            // While scanning, a SwapScan press is first treated as a release, which accepts
            // through OnUp. If a group remains, the helper swaps and the press is handled again,
            // so it is mapped through the swapped state.
            if (action == SwitchAction.SwapScan && _swapScanHelper != null && _processor.IsScanning)
            {
                OnUp(sender, e);

                if (_processor.IsGroupAvailable)
                {
                    _swapScanHelper.Swap();
                    OnDown(sender, e);
                }
            }
        }

        private SwitchAction GetSwitchAction(InputDeviceButtonEventArgs e)
        {
            var action = _switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold);

            // The accept switch of automatic scanning (the scan switch itself, by default) starts and selects as the scan switch does.
            if (action == SwitchAction.ScanningClickHighlightedCell)
                action = SwitchAction.AcceptScan;

            if (_swapScanHelper != null)
            {
                // The swap helper's mapping is applied last, so it can replace any action,
                // including the folded AcceptScan.
                action = _swapScanHelper.GetAction(action);
            }

            return action;
        }

        private void OnUp(object? sender, InputDeviceButtonEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            var action = GetSwitchAction(e);

            // Actions not listed here, such as None, do nothing on release.
            switch (action)
            {
                case SwitchAction.AcceptScan:

                    _selectionStrategy.OnUp();

                    return;

                case SwitchAction.SwapScan:

                    // SwapScan released outside the press-time swap path simply accepts, bracketed
                    // by the strategy calls.
                    _selectionStrategy.OnBeforeOtherAction(action);
                    _processor.Accept();
                    _selectionStrategy.OnAfterOtherAction(action);
                    return;

                case SwitchAction.Cancel:
                    Cancel();
                    return;
                case SwitchAction.BackUpLevel:
                    _selectionStrategy.OnBeforeOtherAction(action);
                    _processor.BackUpOneLevel();
                    _selectionStrategy.OnAfterOtherAction(action);
                    return;
                case SwitchAction.Previous:

                    _selectionStrategy.OnBeforeOtherAction(action);
                    _processor.Reverse();
                    _selectionStrategy.OnAfterOtherAction(action);
                    return;
            }
        }

        public void Cancel()
        {
            _selectionStrategy.OnBeforeOtherAction(SwitchAction.Cancel);
            _processor.Cancel();
            _selectionStrategy.OnAfterOtherAction(SwitchAction.Cancel);

            // The swap state is cleared after the processor cancels, so the next scan starts
            // unswapped.
            _swapScanHelper?.Reset();
        }

        private void OnSelectionStrategyCancelled(object? sender, EventArgs e)
        {
            _swapScanHelper?.Reset();
        }

        public void Dispose()
        {
            _processor.TargetActivated -= OnTargetActivated;
            _switches.Down -= OnDown;
            _switches.Up -= OnUp;
            _selectionStrategy.Cancelled -= OnSelectionStrategyCancelled;
        }
    }
}
