/*
 * Drives one hands-free link to a phone. The constructor starts the Bluetooth connect and queues
 * the service-level connection procedure first. The caller then polls DoProcessing, which reads
 * incoming bytes into AT command lines, offers them to every registered handler, advances only the
 * procedure at the head of the queue and finally discards expired lines. Handlers for indicators,
 * caller ID and codec selection are registered when the connection procedure completes, and the
 * indicator handler drives PhoneState, which in turn switches the incoming-call timer. The call
 * methods only enqueue procedures, so those run in order on later DoProcessing passes.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.HandsFree
{
    public sealed class HandsFreeConnection : DisposableBase, IGridPhoneConnection, IPreservedConnection
	{
        private readonly ConcurrentBag<ATCommandHandlerBase> _atCommandHandlers = new ConcurrentBag<ATCommandHandlerBase>();
        /// <summary>
        /// Procedures run one at a time in FIFO order: DoProcessing only peeks at the head, and
        /// removes it once it reports finished.
        /// </summary>
        private readonly ConcurrentQueue<ProcedureBase> _procedureQueue = new ConcurrentQueue<ProcedureBase>();
        private readonly ServiceLevelConnectionProcedure _connectionProcedure;
        private readonly ATCommandBuffer _atCommandBuffer = new ATCommandBuffer();
        private readonly IncomingCallNotificationTimer _incomingCallNotificationTimer;
        private readonly IBluetoothConnection _connection;
        /// <summary>
        /// Until this connect result completes, ConnectionStatus reports Connecting and
        /// DoProcessing does nothing.
        /// </summary>
        private readonly System.IAsyncResult _asyncConnection;

        /// <summary>
        /// Set when any procedure times out and never cleared in this class; after that, even a
        /// finished connection procedure reports Disconnected.
        /// </summary>
        private bool _timeoutProcedure;
        private PhoneState _phoneState;
         
        public event System.EventHandler PhoneStateChanged;
        #region IGridPhoneConnection Members
        public event IncomingCallEvent IncomingCallNotification;

        public Task SendDisconnectionRequest()
        {
            return Task.FromResult(true);// HandsFree protocol does not specify an application layer disconnect
		}
        #endregion

        public HandsFreeConnection( IBluetoothConnection connection )
        {
            _connection = AddDisposable( connection );
            _asyncConnection = _connection.BeginConnect();

            // Queued before anything else, so it is the first procedure to run once the link is
            // up.
            _connectionProcedure = _procedureQueue.EnqueueProcedure( new ServiceLevelConnectionProcedure() );
            _incomingCallNotificationTimer = AddDisposable( new IncomingCallNotificationTimer( procedure => _procedureQueue.EnqueueProcedure( procedure ), OnIncomingCallFromTimer ) );
        }

        #region IGridPhoneConnection Members
        public GridPhoneStatus ConnectionStatus
        {
            get
            {
                if( !_asyncConnection.IsCompleted )
                {
                    return GridPhoneStatus.Connecting;
                }

                if( !_connection.Connected )
                {
                    return GridPhoneStatus.Disconnected;
                }

                // With the link up, status follows the connection procedure. For example, Finished
                // with no earlier timeout gives Connected, while Finished after some procedure
                // timed out gives Disconnected.
                switch( _connectionProcedure.Status )
                {
                    case ATCommandHandlerStatus.Running:
                        return GridPhoneStatus.Connecting;

                    case ATCommandHandlerStatus.TimedOut:
                        return GridPhoneStatus.Disconnected;

                    case ATCommandHandlerStatus.Finished:
                        return _timeoutProcedure ? GridPhoneStatus.Disconnected : GridPhoneStatus.Connected;

                    default:
                        throw new System.NotImplementedException( $"Unexpected ATCommandHandlerStatus type - {_connectionProcedure.Status}" );
                }
            }
        }

        /// <summary>
        /// Returns true when any step read data, handled a line or advanced a procedure. Exceptions
        /// are logged, and the logger's return value is returned.
        /// </summary>
        public bool DoProcessing( System.Threading.CancellationToken token )
        {
            try
            {
                if( !_asyncConnection.IsCompleted || !_connection.Connected )
                {
                    return false; // nothing to do
                }

                bool doneWork = false;
                IBluetoothStream stream = _connection.GetStream();

                if( stream.DataAvailable )
                {
                    doneWork |= _atCommandBuffer.ReadAtCommands( stream );
                }

                // Handlers run before the procedure against the same list, so they get the first
                // look at each pass's lines.
                foreach( ATCommandHandlerBase handler in _atCommandHandlers )
                {
                    doneWork |= handler.Process( stream, _atCommandBuffer.Commands );
                }

                // The procedure stays at the head across passes until HasFinished, and completion
                // handling runs only if the dequeue succeeds.
                if( _procedureQueue.TryPeek( out ProcedureBase procedure ) )
                {
                    doneWork |= procedure.Process( stream, _atCommandBuffer.Commands );
                    if( procedure.HasFinished && _procedureQueue.TryDequeueProcedureWithLogging( procedure ) )
                    {
                        OnProcedureCompletion( procedure );
                    }
                }

                // ToList snapshots the expired lines so they can be removed from Commands inside
                // the loop. RING lines are removed without a warning.
                foreach( ATCommand expiredCommand in _atCommandBuffer.Commands.Where( c => ( c.HasExpired ) ).ToList() )
                {
                    if( !_ignoredATCommands.Contains( expiredCommand.Command ) )
                    {
                        Logger.Instance.Warn( $"Unprocessed ATCommand = {expiredCommand.Command} created at {expiredCommand._createdTime:hh:mm:ss.fff}" );
                    }

                    _atCommandBuffer.Commands.Remove( expiredCommand );
                }

                return doneWork;
            }
            catch( System.Exception e )
            {
                return Logger.Instance.ReturnError( $"HandsFree error while doing processing - {e}" );
            }
        }
        #endregion

        public PhoneState PhoneState
        {
            get => _phoneState;
            // Side effects run only on an actual change: the event fires, and the timer is started
            // for IncomingCall and stopped for any other state.
            private set
            {
                if( _phoneState != value )
                {
                    _phoneState = value;
                    Logger.Instance.Trace( $"Phone state changed to {_phoneState}" );
                    PhoneStateChanged?.Invoke( this, System.EventArgs.Empty );
                    _incomingCallNotificationTimer.Enable( _phoneState == PhoneState.IncomingCall );
                }
            }
        }

        /// <summary>
        /// Outside OnHook the request is logged and ignored; otherwise the dial procedure waits
        /// behind any queued ones.
        /// </summary>
        public void MakeCall( string number )
        {
            if( !CheckPhoneStateIs( PhoneState.OnHook ) )
            {
                return;
            }

            _procedureQueue.EnqueueProcedure( new StartCallProcedure( number ) );
        }

        public void EndCall()
        {
            if( !CheckPhoneStateIs( new[] { PhoneState.OffHook, PhoneState.OutgoingCall, PhoneState.IncomingCall } ) )
            {
                return;
            }

            _procedureQueue.EnqueueProcedure( new EndCallProcedure() );
        }

        public void AnswerCall()
        {
            if( !CheckPhoneStateIs( new[] { PhoneState.IncomingCall } ) )
            {
                return;
            }

            _procedureQueue.EnqueueProcedure( new AnswerCallProcedure() );
        }

        public void KeepAlive()
        {
            // Queued regardless of phone state, and the null callback means the current-calls
            // result isn't used.
            _procedureQueue.EnqueueProcedure( new QueryCurrentCallsProcedure( null, "KeepAliveProcedure" ) );
        }

        /// <summary>
        /// CallerMemberName fills caller with the public method's name, e.g. "MakeCall", for the
        /// trace line.
        /// </summary>
        private bool CheckPhoneStateIs( PhoneState state, [System.Runtime.CompilerServices.CallerMemberName] string caller = null )
        {
            return CheckPhoneStateIs( new[] { state }, caller );
        }

        private bool CheckPhoneStateIs( PhoneState[] states, [System.Runtime.CompilerServices.CallerMemberName] string caller = null )
        {
            if( !states.Contains( PhoneState ) )
            {
                Logger.Instance.Trace( $"Attempted to {caller} when phone state is {PhoneState}" );
                return false;
            }

            return true;
        }

        private void OnProcedureCompletion( ProcedureBase procedure )
        {
            // Handlers are registered after the connection procedure completes, whatever its
            // status, including a timeout.
            if( procedure is ServiceLevelConnectionProcedure connectionProcedure )
            {
                HandleServiceLevelConnectionProcedureCompletion( connectionProcedure );

            }

            if( procedure.Status == ATCommandHandlerStatus.Finished )
            {
                Logger.Instance.Trace( $"Successfully completed {procedure}" );
            }
            else if( procedure.Status == ATCommandHandlerStatus.TimedOut )
            {
                Logger.Instance.Error( $"{procedure} timed out" );
                _timeoutProcedure = true;
            }
        }

        private void HandleServiceLevelConnectionProcedureCompletion( ServiceLevelConnectionProcedure connectionProcedure )
        {
            Logger.Instance.Trace( $"Supported audio gateway features: {connectionProcedure.PhoneSupportedFeatures}" );

            // The indicator map handler writes PhoneState through this lambda. The codec handler
            // is added only when the phone's supported features include CodecNegotiation.
            _atCommandHandlers.AddUnique( connectionProcedure.CreateIndicatorStatusMap( ps => { PhoneState = ps; } ) );
            _atCommandHandlers.AddUnique( new IncomingCallHandler( OnIncomingCall ) );

            if( connectionProcedure.PhoneSupportedFeatures.HasFlag( AudioGatewayFeatures.CodecNegotiation ) )
            {
                _atCommandHandlers.AddUnique( new CodecNegotiationHandler( p => _procedureQueue.EnqueueProcedure( p ) ) );
            }
        }


        private void OnIncomingCallFromTimer( string number )
        {
            IncomingCallNotification?.Invoke( this, new IncomingCallEventArgs( number ) );
        }

        private void OnIncomingCall( string number )
        {
            // Stopping the timer keeps it from raising a second notification for the same call
            // after +CLIP has already reported it.
            _incomingCallNotificationTimer.Enable(false);
            IncomingCallNotification?.Invoke( this, new IncomingCallEventArgs( number ) );
        }

        /// <summary>
        /// Expired RING lines are dropped without a warning in DoProcessing.
        /// </summary>
        private static readonly System.Collections.Generic.List<string> _ignoredATCommands = new System.Collections.Generic.List<string>() { "RING" };
    }
}
