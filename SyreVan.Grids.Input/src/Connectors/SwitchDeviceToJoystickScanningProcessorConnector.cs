/*
 * Turns switch presses and releases into actions on a joystick scanning processor. Before anything
 * else, each event that maps to a joystick move sets the processor's direction. The selection
 * strategy is told before and after that change, but only when the direction actually changes.
 * Move actions then go to the strategy's OnDown and OnUp. Select accepts on release only with the
 * immediate accept method. Any other action calls the strategy before on press and after on
 * release, with no processor call between.
 */
using SyreVan.Grids.Input.Connectors.SelectionStrategies;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors.JoystickScanning;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;

namespace SyreVan.Grids.Input.Connectors
{
    // Connects switches to joystick scanning.

    public class SwitchDeviceToJoystickScanningProcessorConnector : IConnector, IDisposable
    {
        private readonly ISwitches _switches;
        private readonly JoystickScanningProcessor _processor;
        private readonly SwitchActionDictionary _switchActions;
        private readonly AcceptScanType _acceptMethod;
        private readonly SwitchSelectionStrategy _selectionStrategy;

        public SwitchDeviceToJoystickScanningProcessorConnector(ISwitches switches, JoystickScanningProcessor processor, SwitchActionDictionary switchActions, AcceptScanType acceptMethod, SwitchSelectionStrategy selectionStrategy)
        {
            _switches = switches;
            _processor = processor;
            _switchActions = switchActions;
            _switches.Down += OnDown;
            _switches.Up += OnUp;

            _selectionStrategy = selectionStrategy;
            _acceptMethod = acceptMethod;
        }

        private void OnDown(object? sender, InputDeviceButtonEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            // The long-hold flag is part of the lookup, so one button can map to different
            // actions.
            var action = _switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold);

            // The direction is set before the strategy hears of the press, so any scan it starts
            // already moves in the new direction.
            SetJoystickDirectionForSwitchAction(action);

            if (action != SwitchAction.None)
            {
                switch (action)
                {
                    case SwitchAction.MoveJoystickDown:
                    case SwitchAction.MoveJoystickLeft:
                    case SwitchAction.MoveJoystickRight:
                    case SwitchAction.MoveJoystickUp:
                        {
                            _selectionStrategy.OnDown();
                            break;
                        }
                    default:
                        {
                            // Select and every other non-move action only call OnBeforeOtherAction
                            // on press. The work happens on release.
                            _selectionStrategy.OnBeforeOtherAction(action);
                            break;
                        }
                }
            }
        }

        private void OnUp(object? sender, InputDeviceButtonEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            var action = _switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold);

            // On release the direction usually already matches from the press, so no extra
            // before/after pair is raised.
            SetJoystickDirectionForSwitchAction(action);

            if (action != SwitchAction.None)
            {
                switch (action)
                {
                    case SwitchAction.MoveJoystickDown:
                    case SwitchAction.MoveJoystickLeft:
                    case SwitchAction.MoveJoystickRight:
                    case SwitchAction.MoveJoystickUp:
                        {
                            _selectionStrategy.OnUp();
                            break;
                        }

                    case SwitchAction.Select:
                        {
                            _selectionStrategy.OnBeforeOtherAction(action);

                            // With any other accept method, Select only calls the strategy's
                            // before/after pair; the processor is not asked to accept here.
                            if (_acceptMethod == AcceptScanType.SelectImmediately)
                            {
                                _processor.Accept();
                            }

                            _selectionStrategy.OnAfterOtherAction(action);

                            break;
                        }
                    default:
                        {
                            // Actions other than moves and Select get OnAfterOtherAction only on
                            // release, pairing with the OnBeforeOtherAction call made on press.
                            _selectionStrategy.OnAfterOtherAction(action);
                            break;
                        }
                }
            }
        }

        private void SetJoystickDirectionForSwitchAction(SwitchAction action)
        {
            JoystickDirection direction;

            // Non-move actions return here without touching the direction.
            switch (action)
            {
                case SwitchAction.MoveJoystickDown:
                    direction = JoystickDirection.Down;
                    break;

                case SwitchAction.MoveJoystickLeft:
                    direction = JoystickDirection.Left;
                    break;

                case SwitchAction.MoveJoystickRight:
                    direction = JoystickDirection.Right;
                    break;

                case SwitchAction.MoveJoystickUp:
                    direction = JoystickDirection.Up;
                    break;

                default:
                    return;
            }

            // Example: the direction is Left and MoveJoystickUp is pressed. The strategy gets the
            // before call, the direction becomes Up, and the after call follows. Pressing Up again
            // changes nothing and raises neither call.
            if (direction != _processor.JoystickDirection)
            {
                _selectionStrategy.OnBeforeOtherAction(action);
                _processor.JoystickDirection = direction;
                _selectionStrategy.OnAfterOtherAction(action);
            }
        }

        public void Cancel()
        {
            // The processor gets no cancel call; only the strategy is told.
            _selectionStrategy.OnBeforeOtherAction(SwitchAction.Cancel);
            _selectionStrategy.OnAfterOtherAction(SwitchAction.Cancel);
        }

        public void Dispose()
        {
            // Only the switch handlers are detached; the strategy and processor are left as they
            // are.
            _switches.Down -= OnDown;
            _switches.Up -= OnUp;
        }
    }
}
