/*
 * Progress and outcome states for an OBEX procedure.
 */
namespace SyreVan.GridPhone.ObexFramework
{
    public enum ObexProcedureStatus
    {
        Processing, Waiting, Success, Timeout, Failed, OtherSideDisconnected,
        CompleteSuccess = Success, CompleteFail = Failed
    }
}
