/*
 * Request packet whose identifier is the operation code; one constructor builds an outgoing
 * request with a name, the other parses received bytes into headers.
 */
namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexRequest : ObexPacket
    {
        /// <summary>
        /// Set only by the first constructor; shown in ToString and carried into GetNext requests.
        /// </summary>
        public string Name { get; }
        public ObexOperationCode Operation => (ObexOperationCode)ID;

        public ObexRequest(ObexOperationCode code, string name = null) : base((byte)code)
        {
            Name = name;
        }

        public ObexRequest(ObexOperationCode code, byte[] data, bool isConnectionResponse = false) : base((byte)code, data, isConnectionResponse)
        {
        }

        public override string ToString() => $"Obex[{Operation}] {Name} request";
    }
}
