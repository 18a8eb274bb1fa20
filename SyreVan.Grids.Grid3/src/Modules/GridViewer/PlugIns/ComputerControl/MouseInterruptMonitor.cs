using SyreVan.Common;
using SyreVan.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    /// <summary>
    /// Monitors mouse position for user interrupts during prolonged mouse actions such as drragging
    /// </summary>
    public class MouseInterruptMonitor
    {
        const int _interuptDistance = 5;

        private readonly TimeSpan _suspendDuration = TimeSpan.FromSeconds(1);
        private readonly TimeSpan _abortDuration = TimeSpan.FromSeconds(2);

        public TimeSpan SuspendedTime
        {
            get
            {
                if (!_isSuspended)
                {
                    throw new InvalidOperationException();
                }

                return DateTime.Now - _timeSuspended;
            }
        }

        private readonly Func<Int32Point> _getPointerPosition;
        private readonly List<MonitorInfo> _screens;

        private Int32Point _previousPosition;
        private DateTime _timeSuspended;
        private DateTime _timeLastMoved;
        private bool _isSuspended;

        public MouseInterruptMonitor()
        {
            var computerControl = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();

            _getPointerPosition = () => computerControl.MousePointer.Position;
            _screens = computerControl.Screens.All.ToList();

            _previousPosition = _getPointerPosition();
            _isSuspended = false;
        }

        private bool IsUserMouseMoveDetected(Int32Point actualPosition)
        {
            var deltaX = Math.Abs(actualPosition.X - _previousPosition.X);
            var deltaY = Math.Abs(actualPosition.Y - _previousPosition.Y);
            return deltaX > _interuptDistance || deltaY > _interuptDistance;
        }

        /// <summary>
        /// Checks for mouse interrupt. If no mouse intterupt continues drag or drop operation.
        /// </summary>
        /// <returns>Whether the drag/drop operation should continue, be suspended or be cancelled</returns>
        public MouseInterrupt CheckForInterrupt()
        {
            var actualPosition = _getPointerPosition();
            var now = DateTime.Now;

            if (!_isSuspended)
            {
                var screenContaining = _screens.FirstOrDefault(s => s.Bounds.Contains(actualPosition));
                var previousScreenContaining = _screens.FirstOrDefault(s => s.Bounds.Contains(_previousPosition));
                if (screenContaining != previousScreenContaining)
                {
                    // if mouse pointer goes from one screen to another, then treat this as a screen change and not a mouse movement - e.g. from real mouse
                    // switch to eye gaze simulated mouse
                    return MouseInterrupt.Continue;
                }

                if (IsUserMouseMoveDetected(actualPosition))
                {
                    _isSuspended = true;
                    _previousPosition = actualPosition;
                    _timeSuspended = now;
                    _timeLastMoved = now;
                    Logger.Instance.Info(@"MouseInterruptMonitor: Mouse movement detected, mouse movement suspended");
                }
            }
            else
            {
                // if we are suspended, then check for pointer movement to make sure it is still moving
                // if it isn't, then if it has been suspended for long enough then un-suspend mouse
                if (IsUserMouseMoveDetected(actualPosition))
                {
                    // still moving, but make sure we haven't exceed the duration before returning pointer to original position
                    if (now - _timeSuspended > _abortDuration)
                    {
                        return MouseInterrupt.Cancel;
                    }

                    _previousPosition = actualPosition;
                    _timeLastMoved = now;
                }
                else if (now - _timeLastMoved > _suspendDuration) // not moving and time elapsed so unsuspend
                {
                    _isSuspended = false;
                }
            }

            return _isSuspended ? MouseInterrupt.Suspend : MouseInterrupt.Continue;
        }

        public void SetPreviousPosition(Int32Point previousPosition)
        {
            _previousPosition = previousPosition;
        }
    }
}
