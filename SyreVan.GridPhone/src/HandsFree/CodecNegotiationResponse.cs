/*
 * Sends a codec selection command for the given codec, then completes once the phone replies OK.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public class CodecNegotiationResponse : ProcedureBase
    {
        public CodecNegotiationResponse(CodecType codec)
        {
            this.AddSendCommand(HandsFreeProtocol.CreateCodecSelectionCmd(codec));
            this.AddResponse("OK");
        }
    }
}
