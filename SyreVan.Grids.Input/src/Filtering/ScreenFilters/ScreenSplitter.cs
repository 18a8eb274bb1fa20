/*
 * Turns one IScreen into two, ScreenA and ScreenB. Every move from the source goes through Split,
 * which asks the condition which screen owns it. The owning screen receives the original args and
 * the other receives a copy cancelled with reason Split, so whenever the condition picks a screen,
 * both screens hear of the move. Moves that arrive already cancelled reach both screens as the
 * same unchanged args.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using System;

namespace SyreVan.Grids.Input.Filtering.ScreenFilters
{
    public class ScreenSplitter : DisposableBase
    {
        /// <summary>
        /// Called once per non-cancelled move; its result chooses which screen gets the live args.
        /// </summary>
        private readonly Func<InputDeviceMoveEventArgs, ScreenSpitterScreen> _condition;
        private readonly SplitScreen _screenA;
        private readonly SplitScreen _screenB;

        public ScreenSplitter(IScreen screen, Func<InputDeviceMoveEventArgs, ScreenSpitterScreen> condition)
        {
            _condition = condition;
            _screenA = new SplitScreen();
            _screenB = new SplitScreen();

            AddDisposableEventHandler<EventHandler<InputDeviceMoveEventArgs>>(
                h => screen.Move += h,
                h => screen.Move -= h,
                (s, args) => Split(args)
                );
        }

        public IScreen ScreenA
        {
            get { return _screenA; }
        }

        public IScreen ScreenB
        {
            get { return _screenB; }
        }

        private void Split(InputDeviceMoveEventArgs args)
        {
            if (args.Cancel)
            {
                _screenA.RaiseMoveEvent(args);
                _screenB.RaiseMoveEvent(args);
                return;
            }
            
            // The copy is built before the condition runs. A result other than ScreenA or ScreenB
            // matches no case, so neither screen raises anything.
            var argsCancel = new InputDeviceMoveEventArgs(args.Position, args.Timestamp, args.CancellationToken, args.AllowActivation);
            argsCancel.SetCancelReason(InputCancelReason.Split);
            switch (_condition(args))
            {
                case ScreenSpitterScreen.ScreenA:
                    _screenA.RaiseMoveEvent(args);
                    _screenB.RaiseMoveEvent(argsCancel);
                    break;

                case ScreenSpitterScreen.ScreenB:
                    _screenA.RaiseMoveEvent(argsCancel);
                    _screenB.RaiseMoveEvent(args);
                    break;
            }
        }

        private class SplitScreen : IScreen
        {
            public event EventHandler<InputDeviceMoveEventArgs> Move;

            /// <summary>
            /// Raises with this SplitScreen as sender, so listeners see the split screen rather
            /// than the source.
            /// </summary>
            public void RaiseMoveEvent(InputDeviceMoveEventArgs args)
            {
                var handler = Move;
                if (handler != null)
                {
                    handler(this, args);
                }
            }
        }
    }
}
