/*
 * Forwards pointer positions from a screen device, and button presses from an accept strategy, to
 * a screen processor. Presses are ignored unless the last position came from an uncancelled move.
 * A Split cancellation or an explicit Cancel invalidates the position by moving the processor to a
 * point whose coordinates are both NaN. Handlers are attached through the base class with paired
 * subscribe and unsubscribe delegates.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Connectors.PointerAcceptStrategies;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors.Pointer;

namespace SyreVan.Grids.Input.Connectors
{
    public class ScreenDeviceToScreenProcessorConnector : DisposableBase, IConnector
    {
        private readonly IScreen _screen;
        private readonly ScreenAcceptStrategy _screenAcceptStrategy;

        private readonly IScreenProcessor _processor;

        /// <summary>
        /// True after an uncancelled move, and false after a Split cancellation or Cancel; it gates
        /// OnDown and OnUp.
        /// </summary>
        private bool _screenPositionValid;

        public ScreenDeviceToScreenProcessorConnector(IScreen screen, ScreenAcceptStrategy screenAcceptStrategy, IScreenProcessor processor)
        {
            _screen = screen;
            _screenAcceptStrategy = screenAcceptStrategy;
            _processor = processor;

            // Screen and accept strategy are both optional, and each is subscribed only when
            // present.
            if (_screen != null)
            {
                AddDisposableEventHandler<EventHandler<InputDeviceMoveEventArgs>>(
                    h => _screen.Move += h,
                    h => _screen.Move -= h,
                    OnScreenDeviceMove);
            }

            if (_screenAcceptStrategy != null)
            {
                AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                    h => _screenAcceptStrategy.Down += h,
                    h => _screenAcceptStrategy.Down -= h,
                    OnDown);

                AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                    h => _screenAcceptStrategy.Up += h,
                    h => _screenAcceptStrategy.Up -= h,
                    OnUp);
            }

        }

        private void OnScreenDeviceMove(object sender, InputDeviceMoveEventArgs e)
        {
            if (e.Cancel)
            {
                // Only a Split cancellation clears the position; other cancelled moves are dropped
                // and leave the validity flag as it was.
                if (e.CancelReason == InputCancelReason.Split)
                {
                    _screenPositionValid = false;
                    // NaN coordinates stand for "no pointer position" to the processor.
                    _processor.Move(new Common.Point(double.NaN, double.NaN), e.Timestamp, e.AllowActivation);
                }
            }
            else
            {
                _screenPositionValid = true;
                _processor.Move(e.Position, e.Timestamp, e.AllowActivation);
            }
        }

        public void Cancel()
        {
            _screenPositionValid = false;
            // No event time is available here, so the current local time is used, and activation
            // is allowed.
            _processor.Move(new Common.Point(double.NaN, double.NaN), DateTime.Now, true);
        }

        private void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            // A press with no valid position is dropped, so a later Up can arrive without its
            // Down.
            if (_screenPositionValid && !e.Cancel)
            {
                _processor.Down(e.Timestamp);
            }
        }

        private void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (_screenPositionValid && !e.Cancel)
            {
                _processor.Up(e.Timestamp);
            }
        }
    }
}
