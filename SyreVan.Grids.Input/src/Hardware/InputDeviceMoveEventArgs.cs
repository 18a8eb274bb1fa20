/*
 * Immutable move event data: a position that may be NaN, a cancellation token, and an
 * AllowActivation flag that defaults to true and is false when eye gaze replays its last point.
 */
using System;
using System.Threading;
using SyreVan.Common;


namespace SyreVan.Grids.Input.Hardware
{
    public class InputDeviceMoveEventArgs : InputEventArgs
    {
        public Point Position { get; }

        public CancellationToken CancellationToken { get; }

        public bool AllowActivation { get; }

        public InputDeviceMoveEventArgs(Point position, DateTime timestamp, CancellationToken cancellationToken, bool allowActivation = true) : base(timestamp)
        {
            Position = position;
            CancellationToken = cancellationToken;
            AllowActivation = allowActivation;
        }
    }
}
