using System;
using System.Timers;

using SyreVan.ComponentModel;

namespace SyreVan.GridPhone.HandsFree
{
    internal class IncomingCallNotificationTimer : DisposableBase
    {
        //In the event of an incoming call this timer checks active calls on the headset after the phone has rung for n seconds
        //Necessary for Jabra headset that don't send +CLIP notifications like Samsung headset
        private const double _notificationDelay = 3000;
        private readonly Timer _incomingCallNotificationTimer;
        private readonly Action<QueryCurrentCallsProcedure> _enqueueProcedure;
        private string _currentCaller;

        internal IncomingCallNotificationTimer( Action<QueryCurrentCallsProcedure> enqueueProcedure,
                                                Action<string> raiseIncomingCallNotification )
        {
            _enqueueProcedure = enqueueProcedure;

            _incomingCallNotificationTimer = AddDisposable( new Timer( _notificationDelay ) { AutoReset = false } );
            AddDisposableEventHandler<ElapsedEventHandler>(
                h => { _incomingCallNotificationTimer.Elapsed += h; },
                h => { _incomingCallNotificationTimer.Elapsed -= h; },
                ( s, e ) => { raiseIncomingCallNotification.Invoke( _currentCaller ); }
            );
        }

        internal void Enable( bool enabled )
        {
            if( enabled )
            {
                _enqueueProcedure.Invoke(
                    new QueryCurrentCallsProcedure(
                        number =>
                        {
                            _currentCaller = number;
                        } ) );
                _incomingCallNotificationTimer.Start();
            }
            else
            {
                _incomingCallNotificationTimer.Stop();
                _currentCaller = null;
            }
        }
    }
}
