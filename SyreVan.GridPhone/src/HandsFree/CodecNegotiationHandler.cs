/*
 * Reacts to +BCS codec selection lines from the phone by parsing the codec number and passing a
 * CodecNegotiationResponse to the callback, which HandsFreeConnection uses to enqueue it as a
 * procedure.
 */
using System;

namespace SyreVan.GridPhone.HandsFree
{
    public class CodecNegotiationHandler : ATCommandHandlerBase
    {
        private readonly Action<CodecNegotiationResponse> _queueProcedure;

        public CodecNegotiationHandler( Action<CodecNegotiationResponse> queueProcedure )
            : base( HandsFreeProtocol.BluetoothCodecSelectionResponse )
        {
            _queueProcedure = queueProcedure;
        }

        protected override void ProcessInternal( string response )
        {
            // A line that doesn't parse is logged by TryParseBCSResponse and nothing is queued.
            if( !( HandsFreeProtocol.TryParseBCSResponse( response ) is CodecType codecNegotiationResponse ) )
            {
                return;
            }

            _queueProcedure?.Invoke( new CodecNegotiationResponse( codecNegotiationResponse ) );
        }
    }
}
