/*
 * Turns joystick deflection and switch presses into moves and accepts for a joystick scanning
 * processor, with a selection strategy told before and after each action. Axis positions are
 * reduced to a direction, or to none when the stick is within a dead zone. Entering a direction
 * acts like a switch going down, and returning to the dead zone acts like it going up. Switch
 * actions other than joystick ones and None are passed to the strategy, with Select able to accept
 * the current item. Event handlers are attached in the constructor and detached in Dispose.
 */
using System;
using SyreVan.Grids.Input.Connectors.SelectionStrategies;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors.JoystickScanning;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Connectors
{
    public class JoystickDeviceToJoystickScanningProcessorConnector : IConnector
    {
        /// <summary>
        /// Dead-zone radius on the unit axis scale; deflections whose length is shorter than this
        /// report no direction.
        /// </summary>
        private const double _threshold = 0.5;

        private readonly ISwitches _switches;
        private readonly IAxes _axes;
        private readonly JoystickScanningProcessor _processor;
        private readonly SwitchActionDictionary _switchActions;
        private readonly AcceptScanType _acceptMethod;
        private readonly SwitchSelectionStrategy _selectionStrategy;

        /// <summary>
        /// Direction seen on the last axis event, or null while the stick sits in the dead zone;
        /// used to ignore repeated events that report no change.
        /// </summary>
        private JoystickDirection? _direction;
        /// <summary>
        /// Last non-null direction; it starts at the enum's default value and, unlike _direction,
        /// keeps its value while the stick is centred.
        /// </summary>
        private JoystickDirection _previousDirection;

        public JoystickDeviceToJoystickScanningProcessorConnector(
            ISwitches switches,
            IAxes axes,
            JoystickScanningProcessor processor,
            SwitchActionDictionary switchActions,
            AcceptScanType acceptMethod,
            SwitchSelectionStrategy selectionStrategy)
        {
            _switches = switches;
            _axes = axes;
            _processor = processor;
            _switchActions = switchActions;
            _switches.Down += OnSwitchDown;
            _switches.Up += OnSwitchUp;
            _selectionStrategy = selectionStrategy;
            _acceptMethod = acceptMethod;

            // Axes are optional, so a switch-only setup still handles Select and other switch
            // actions.
            if (_axes != null)
            {
                _axes.PositionChanged += OnPositionChanged;
            }
        }

        private void OnPositionChanged(object sender, InputDeviceAxisEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            JoystickDirection? direction = GetJoystickDirection(e.X, e.Y);

            // Many position events arrive while the stick is held in one direction, so only a
            // change of direction, including to or from the dead zone, goes further.
            if (_direction == direction)
                return;

            _direction = direction;

            if (_direction.HasValue)
            {
                // The processor's direction is set only when it differs from the last non-null
                // one, so returning to the same direction after centring just repeats OnDown.
                if (_previousDirection != _direction.Value)
                {
                    // The assignment is wrapped in before and after calls carrying the matching
                    // joystick switch action, so the strategy sees it as its own action.
                    _selectionStrategy.OnBeforeOtherAction(GetSwitchAction(_direction.Value));
                    _processor.JoystickDirection = _direction.Value;
                    _selectionStrategy.OnAfterOtherAction(GetSwitchAction(_direction.Value));
                }

                _previousDirection = _direction.Value;
                _selectionStrategy.OnDown();
            }
            else
            {
                // Reaching the dead zone ends the deflection and is reported as a release.
                _selectionStrategy.OnUp();
            }
        }

        private JoystickDirection? GetJoystickDirection(double x, double y)
        {
            // Compares squared lengths, so no square root is needed: at x = 0.3, y = 0.3 the sum
            // is 0.18, which is below 0.25, so null is returned.
            if (Math.Pow(x, 2) + Math.Pow(y, 2) < Math.Pow(_threshold, 2))
            {
                return null;
            }
            else
            {
                // The larger component chooses the axis, and ties go to the vertical axis: x =
                // 0.6, y = -0.2 gives Right, while x = 0.5, y = 0.5 gives Down.
                if (Math.Abs(x) > Math.Abs(y))
                {
                    return x < 0 ? JoystickDirection.Left : JoystickDirection.Right;
                }
                else
                {
                    // Negative y maps to Up.
                    return y < 0 ? JoystickDirection.Up : JoystickDirection.Down;
                }
            }
        }

        private SwitchAction GetSwitchAction(JoystickDirection joystickDirection)
        {
            switch (joystickDirection)
            {
                case JoystickDirection.Up:
                    return SwitchAction.JoystickUp;
                case JoystickDirection.Left:
                    return SwitchAction.JoystickLeft;
                case JoystickDirection.Right:
                    return SwitchAction.JoystickRight;
                case JoystickDirection.Down:
                    return SwitchAction.JoystickDown;
                default:
                    // Reached only for enum values outside the four directions.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnSwitchDown(object sender, InputDeviceButtonEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            SwitchAction action = _switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold);

            // Joystick actions are left to the axis handler and None is ignored. Every other
            // action tells the strategy on press, and the matching after-call comes on release in
            // OnSwitchUp.
            if (action != SwitchAction.None &&
                action != SwitchAction.JoystickDown &&
                action != SwitchAction.JoystickLeft &&
                action != SwitchAction.JoystickRight &&
                action != SwitchAction.JoystickUp)
            {
                _selectionStrategy.OnBeforeOtherAction(action);
            }
        }

        private void OnSwitchUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            var action = _switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold);

            if (action != SwitchAction.None &&
                action != SwitchAction.JoystickDown &&
                action != SwitchAction.JoystickLeft &&
                action != SwitchAction.JoystickRight &&
                action != SwitchAction.JoystickUp)
            {
                // Select gets its own before and after pair on release, and it accepts only when
                // the accept method is Switch.
                if (action == SwitchAction.Select)
                {
                    _selectionStrategy.OnBeforeOtherAction(action);
                    if (_acceptMethod == AcceptScanType.Switch)
                    {
                        _processor.Accept();
                    }
                    _selectionStrategy.OnAfterOtherAction(action);
                    return;
                }

                // Completes the pair started in OnSwitchDown for non-Select actions.
                _selectionStrategy.OnAfterOtherAction(action);
            }
        }

        /// <summary>
        /// Cancelling is reported to the strategy as an Escape switch action.
        /// </summary>
        public void Cancel()
        {
            _selectionStrategy.OnBeforeOtherAction(SwitchAction.Escape);
            _selectionStrategy.OnAfterOtherAction(SwitchAction.Escape);
        }

        public void Dispose()
        {
            _switches.Down -= OnSwitchDown;
            _switches.Up -= OnSwitchUp;

            if (_axes != null)
            {
                _axes.PositionChanged -= OnPositionChanged;
            }
        }
    }
}
