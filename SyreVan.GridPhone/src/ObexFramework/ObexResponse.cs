/*
 * Response packet whose identifier is the status code; Create always adds the Final bit before
 * serializing.
 */
namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexResponse : ObexPacket
    {
        public static byte[] Create(StatusCode status) => new ObexResponse(status | StatusCode.Final).ToBytes();

        public StatusCode Status => (StatusCode)ID;

        public ObexResponse(StatusCode status, byte[] data = null, bool isConnectionResponse = false) : 
            base((byte)status, data, isConnectionResponse){}

        /// <summary>
        /// Merges the other response's body into this one and takes its status, so the merged
        /// response reports the last status received.
        /// </summary>
        public ObexResponse ContinueAppend(ObexResponse response)
        {
            CombineBody(response);
            ID = response.ID;
            return this;
        }

        public override string ToString() => $"Obex {Status} response";
    }
}
