/*
 * Hangs up by sending AT+CHUP and then ATH, and expects a reply to each where ERROR is accepted in
 * place of OK.
 */
namespace SyreVan.GridPhone.HandsFree
{
	public class EndCallProcedure : ProcedureBase
	{
		public EndCallProcedure()
			: base()
        {
            AddSendCommand( HandsFreeProtocol.EndCallCmd );
            AddSendCommand( HandsFreeProtocol.EndCallLegacyCmd );
            AddResponse( new ErrorResponseAction( HandsFreeProtocol.OkResponse ) );
            AddResponse( new ErrorResponseAction( HandsFreeProtocol.OkResponse ) );
        }
	}
}
