/*
 * Interop struct kept in declaration order: a destination address, then three event handles, each
 * in a 64-bit field.
 */
using System.Runtime.InteropServices;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct HFP_REG_SERVER
    {
        public ulong DestinationAddress;
        public ulong EvHandleScoConnect;
        public ulong EvHandleScoDisconnect;
        public ulong EvHandleScoCritError;
    }
}
