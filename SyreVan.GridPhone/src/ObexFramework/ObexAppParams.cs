/*
 * Packet under the application-parameters identifier, written as identifier, length, then child
 * items.
 */
using SyreVan.GridPhone.MessageAccessProfile;

namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexAppParams : ObexPacket
    {
        public ObexAppParams() : base((byte)ObexHeaderIdentifiers.AppParameters)
        {
        }
    }
}
