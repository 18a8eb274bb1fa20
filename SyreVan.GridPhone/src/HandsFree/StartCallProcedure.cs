/*
 * Dials a number by sending the start-call command built from it and waiting for OK.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public class StartCallProcedure : ProcedureBase
    {
        public StartCallProcedure(string number)
        {
            AddSendCommand(HandsFreeProtocol.CreateStartPhoneCallCmd(number));
            AddResponse("OK");
        }
    }
}
