/*
 * Handles +CLIP caller-ID lines: the quoted number is extracted and passed to the callback, which
 * HandsFreeConnection turns into an IncomingCallNotification event.
 */
using System;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.HandsFree
{
    public class IncomingCallEventArgs : EventArgs
    {
        public string PhoneNumber { get; }

        public IncomingCallEventArgs( string phoneNumber )
        {
            PhoneNumber = phoneNumber;
        }
    }

    public class IncomingCallHandler : ATCommandHandlerBase
    {
		public Action<string> _incomingCallCallback;
        public IncomingCallHandler( Action<string> incomingCallCallback )
            : base( HandsFreeProtocol.CallIncomingResponse )
        {
            _incomingCallCallback = incomingCallCallback;
        }

        protected override void ProcessInternal( string response )
        {
            string number = HandsFreeProtocol.TryParseCLIPResponse( response );
            // Lines whose number is null or empty after parsing are dropped without calling back.
            if( !string.IsNullOrEmpty( number ) )
            {
                _incomingCallCallback?.Invoke( number );
            }
        }
    }
}
