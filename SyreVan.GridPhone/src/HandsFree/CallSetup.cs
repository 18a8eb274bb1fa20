/*
 * Call setup stages, with None as the zero default.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public enum CallSetup
    {
        None,
        IncomingCall,
        OutgoingCallDial,
        OutgoingCallRinging
    };
}
