/*
 * Raises Move with the given position, timestamp, cancellation token and activation flag; it holds
 * no state, and with no subscribers the call does nothing.
 */
using System;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Common;
using System.Threading;


namespace SyreVan.Grids.Input.Hardware.Behaviours
{
    public class Screen : IScreen
    {
        public event EventHandler<InputDeviceMoveEventArgs> Move;

        public void OnMove(Point position, DateTime timestamp, CancellationToken cancellationToken, bool allowActivation = true)
        {
            Move?.Invoke(this, new InputDeviceMoveEventArgs(position, timestamp, cancellationToken, allowActivation));
        }
    }
}
