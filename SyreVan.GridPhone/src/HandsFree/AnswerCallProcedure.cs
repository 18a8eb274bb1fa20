/*
 * Answers a ringing call by sending ATA and waiting for the phone's OK.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public class AnswerCallProcedure : ProcedureBase
    {
        public AnswerCallProcedure()
        {
            AddSendCommand("ATA");
            AddResponse("OK");
        }
    }
}
