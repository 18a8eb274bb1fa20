/*
 * Base for screen filters. The constructor subscribes to the source IScreen's Move, and OnMove
 * forwards each move with the original sender. Subclasses override OnMove to alter or replace the
 * args first.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using System;

namespace SyreVan.Grids.Input.Filtering.ScreenFilters
{
    public abstract class ScreenFilterBase : IScreenFilter
    {
        private readonly IScreen _screen;

        public event EventHandler<InputDeviceMoveEventArgs> Move;

        protected ScreenFilterBase(IScreen screen)
        {
            _screen = screen;
            _screen.Move += OnMove;
        }
        
        protected virtual void OnMove(object sender, InputDeviceMoveEventArgs e)
        {
            RaiseMove(sender, e);
        }

        protected void RaiseMove(object sender, InputDeviceMoveEventArgs e)
        {
            if (Move != null)
            {
                Move(sender, e);
            }
        }

        /// <summary>
        /// Only unsubscribes from the source; subscribers to this filter's Move stay attached.
        /// </summary>
        public void Dispose()
        {
            _screen.Move -= OnMove;
        }
    }
}
